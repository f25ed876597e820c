// Stand-in for Mono.Android's Android.App (activities, dialogs): a host for the app, not part of it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public class Activity : Context
    {
        internal View Root;
        internal readonly Dictionary<string, View> ViewsByName = new Dictionary<string, View>();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { Finish(); }

        internal void Create() { OnCreate(null); }
        internal void Stop() { OnStop(); }

        public void Finish() { Device.Current.Finish(this); }
        public bool IsFinishing => !Device.Current.Holds(this);
        public void SetContentView(int layoutResID) { Device.Current.Inflate(this, layoutResID); }

        public T FindViewById<T>(int id) where T : View
        {
            foreach (View v in ViewsByName.Values)
                if (v.Id == id) return v as T;
            return null;
        }

        public void StartActivity(Type type) { Device.Current.Start(type); }
        public void StartActivity(Intent intent) { Device.Current.Send(intent); }
    }

    public class AlertDialog
    {
        internal Activity Owner;
        internal string Title = "", Message = "";
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { dialog.Owner = context as Activity; }
            public Builder SetTitle(string title) { dialog.Title = title ?? ""; return this; }
            public Builder SetMessage(string message) { dialog.Message = message ?? ""; return this; }
            /// <summary>
            /// The flag is ignored, and no command here cancels a dialog with Back. Android's
            /// Builder is cancelable by default.
            /// </summary>
            public Builder SetCancelable(bool cancelable) { return this; }
            /// <summary>
            /// Android keeps one positive and one negative button, so a second call replaces the
            /// first. Here every call appends another button after the earlier ones.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Add(text, handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Add(text, handler); }
            Builder Add(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }
            public AlertDialog Show() { Device.Current.ShowDialog(dialog); return dialog; }
        }
    }
}
