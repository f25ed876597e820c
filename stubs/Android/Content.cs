// Stand-in for Mono.Android's Android.Content and Android.Content.Res: a host for the app, not part of it.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public Res.Resources Resources { get; } = new Res.Resources();
    }

    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// Here this is the button's index in the order the builder added it. Android passes -1 for
        /// the positive button and -2 for the negative one.
        /// </summary>
        public int Which { get; }
        internal DialogClickEventArgs(int which) { Which = which; }
    }

    public class Intent
    {
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        internal readonly string Action;
        internal string Type;
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent(string action) { Action = action; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { Extras[name] = value; return this; }
        public Intent SetType(string type) { Type = type; return this; }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}
