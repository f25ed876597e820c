// Stand-in for an Android device running the app: the back stack, layouts, dialogs, the layout
// pass that reports spinner selections, a stand-in e-mail app, and the screen, driven by typed
// commands (see README.md). A host for the app, not part of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public class Device
    {
        internal static Device Current;
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly List<Activity> stack = new List<Activity>();
        readonly HashSet<Activity> stopped = new HashSet<Activity>();
        readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        readonly List<string> toasts = new List<string>();
        readonly List<string> emails = new List<string>();
        readonly TextWriter screen;

        Device(TextWriter screen) { this.screen = screen; }

        Activity Top => stack.Count == 0 ? null : stack[stack.Count - 1];

        /// <summary>Starts the launcher activity and runs the typed commands; returns the exit code.</summary>
        public static int Run(Type launcher, TextReader commands, TextWriter screen)
        {
            var device = new Device(screen);
            Current = device;
            Directory.CreateDirectory("/mnt/sdcard");
            Directory.SetCurrentDirectory("/");
            try
            {
                device.Start(launcher);
                device.Settle();
                device.Print();
                string line;
                while (device.stack.Count > 0 && (line = commands.ReadLine()) != null)
                {
                    if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
                    screen.WriteLine("> " + line);
                    device.Command(line);
                    device.Settle();
                    device.Print();
                }
                if (device.Top != null) device.StopIfRunning(device.Top);
                screen.WriteLine("-- app ended");
                return 0;
            }
            catch (Exception e)
            {
                screen.WriteLine("-- FATAL EXCEPTION: the app crashed");
                screen.WriteLine(e.ToString());
                screen.Flush();
                return 1;
            }
        }

        internal void Start(Type type)
        {
            Activity covered = Top;
            var activity = (Activity)Activator.CreateInstance(type);
            stack.Add(activity);
            activity.Create();
            if (covered != null) StopIfRunning(covered);
        }

        internal void Finish(Activity activity)
        {
            if (!stack.Remove(activity)) return;
            dialogs.RemoveAll(d => d.Owner == activity);
            // The activity now on top gets no callback, unlike Android, which calls onRestart,
            // onStart and onResume. Taking it out of stopped only lets a later cover, or the end
            // of input, stop it again.
            if (Top != null) stopped.Remove(Top);
            StopIfRunning(activity);
        }

        void StopIfRunning(Activity activity)
        {
            if (stopped.Add(activity)) activity.Stop();
        }

        internal bool Holds(Activity activity) { return stack.Contains(activity); }
        internal void ShowDialog(AlertDialog dialog) { dialogs.Add(dialog); }
        internal void ShowToast(string text) { toasts.Add(text); }

        /// <summary>Other apps: an ActionSendMultiple intent goes to the stand-in e-mail app.</summary>
        internal void Send(Intent intent)
        {
            if (intent.Action != Intent.ActionSendMultiple)
                throw new InvalidOperationException("No Activity found to handle Intent { act=" + intent.Action + " }");
            string Extra(string name) => intent.Extras.TryGetValue(name, out object v) ? (v is string[] a ? string.Join(", ", a) : v as string) : "";
            var files = intent.Extras.TryGetValue(Intent.ExtraStream, out object s) ? ((IList<OS.IParcelable>)s).Select(u => ((Net.Uri)u).Path) : Enumerable.Empty<string>();
            emails.Add("-- email\nTo: " + Extra(Intent.ExtraEmail) + "\nCc: " + Extra(Intent.ExtraCc) + "\nSubject: " + Extra(Intent.ExtraSubject)
                + "\nAttachments:\n" + string.Concat(files.Select(f => "  " + f + "\n")) + "Body:\n" + Extra(Intent.ExtraText) + "\n-- end of email");
        }

        /// <summary>Inflates Resources/layout/NAME.axml of the app, NAME being the constant's name in Resource.Layout.</summary>
        internal void Inflate(Activity activity, int layoutId)
        {
            Assembly app = activity.GetType().Assembly;
            string name = ResourceName(app, "Layout", layoutId) ?? throw new InvalidOperationException("No layout resource " + layoutId);
            using Stream xml = app.GetManifestResourceStream("layout/" + name + ".axml") ?? throw new FileNotFoundException("layout/" + name + ".axml");
            activity.ViewsByName.Clear();
            activity.Root = Build(activity, XDocument.Load(xml).Root, app);
        }

        View Build(Activity activity, XElement element, Assembly app)
        {
            View view = element.Name.LocalName switch
            {
                "TextView" => new TextView(activity),
                "EditText" => new EditText(activity),
                "Button" => new Button(activity),
                "Spinner" => new Spinner(activity),
                "GridView" => new GridView(activity),
                "ImageView" => new ImageView(activity),
                "ScrollView" => new ScrollView(activity),
                "View" => new View(activity),
                _ => new ViewGroup(activity),
            };
            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = ResourceValue(app, "Id", view.IdName);
                activity.ViewsByName[view.IdName] = view;
            }
            // Of the layout's attributes, only id, text and visibility are read. The
            // android:enabled attribute, sizes and the rest are dropped, so each view starts
            // enabled whatever the layout says.
            if (view is TextView text) text.Text = (string)element.Attribute(AndroidNs + "text");
            view.Visibility = ((string)element.Attribute(AndroidNs + "visibility")) switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible,
            };
            foreach (XElement child in element.Elements()) view.Children.Add(Build(activity, child, app));
            return view;
        }

        static Type ResourceClass(Assembly app, string kind)
        {
            return app.GetTypes().FirstOrDefault(t => t.Name == kind && t.DeclaringType?.Name == "Resource");
        }

        static string ResourceName(Assembly app, string kind, int value)
        {
            return ResourceClass(app, kind)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == value)?.Name;
        }

        static int ResourceValue(Assembly app, string kind, string name)
        {
            FieldInfo field = ResourceClass(app, kind)?.GetField(name) ?? throw new InvalidOperationException("No resource id " + name);
            return (int)field.GetRawConstantValue();
        }

        /// <summary>The layout pass: each shown spinner of the top activity reports a changed selection.</summary>
        void Settle()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool reported = false;
                Activity top = Top;
                foreach (View v in Walk(top?.Root))
                {
                    if (v is Spinner spinner && spinner.ReportSelection()) reported = true;
                    if (Top != top) break;
                }
                if (!reported) return;
            }
        }

        static IEnumerable<View> Walk(View root)
        {
            if (root == null) yield break;
            yield return root;
            foreach (View child in root.Children.ToList())
                foreach (View v in Walk(child)) yield return v;
        }

        void Command(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words[0];
            string arg = words.Length > 1 ? words[1] : "";
            View view = null;
            if (verb == "tap" || verb == "type" || verb == "pick")
            {
                if (!Top.ViewsByName.TryGetValue(arg, out view)) { Say("no view " + arg + " on this screen"); return; }
                // Only Gone and disabled views are refused. An Invisible view still takes tap,
                // type and pick here, though on Android it gets no touches.
                if (view.Visibility == ViewStates.Gone) { Say(arg + " is gone"); return; }
                if (!view.Enabled) { Say(arg + " is disabled"); return; }
            }
            switch (verb)
            {
                case "tap":
                    view.PerformClick();
                    break;
                case "type":
                    if (view is TextView text)
                    {
                        string rest = line.TrimStart().Substring(4).TrimStart();
                        text.Text = rest.Length > arg.Length ? rest.Substring(arg.Length + 1) : "";
                    }
                    else Say(arg + " takes no text");
                    break;
                case "pick":
                    int n = words.Length > 2 && int.TryParse(words[2], out int parsed) ? parsed : -1;
                    if (view is Spinner spinner) spinner.SetSelection(n);
                    else if (view is GridView grid && grid.Adapter != null && n >= 0 && n < grid.Adapter.Count) grid.Tap(n);
                    else Say("nothing to pick at " + n + " in " + arg);
                    break;
                case "press":
                    string label = line.Trim().Substring(5).Trim();
                    AlertDialog dialog = dialogs.LastOrDefault(d => d.Owner == Top);
                    var button = dialog?.Buttons.FirstOrDefault(b => b.Key == label);
                    if (button?.Key == null) { Say("no dialog button " + label); return; }
                    dialogs.Remove(dialog);
                    button.Value.Value?.Invoke(dialog, new DialogClickEventArgs(dialog.Buttons.IndexOf(button.Value)));
                    break;
                case "back":
                    // Back goes to the top activity even while one of its dialogs is showing. On
                    // Android a shown dialog takes Back first and closes if it is cancelable.
                    Top.OnBackPressed();
                    break;
                case "show":
                    break;
                default:
                    Say("unknown command " + verb);
                    break;
            }
        }

        void Say(string text) { screen.WriteLine("-- " + text); }

        internal static string Flat(string text) { return text.Replace("\r", "").Replace("\n", "\\n"); }

        void Print()
        {
            Activity top = Top;
            if (top == null) return;
            var attribute = top.GetType().GetCustomAttribute<ActivityAttribute>();
            screen.WriteLine("== " + (attribute?.Label ?? top.GetType().Name));
            foreach (View v in Walk(top.Root))
            {
                if (v.IdName == null) continue;
                string state = (v.Visibility == ViewStates.Gone ? " (gone)" : "") + (v.Enabled ? "" : " (disabled)");
                screen.WriteLine(v.IdName + " " + v.GetType().Name + " " + v.Describe() + state);
            }
            foreach (AlertDialog d in dialogs.Where(d => d.Owner == top))
                screen.WriteLine("-- dialog " + Flat(d.Title) + ": " + Flat(d.Message) + " " + string.Join(" ", d.Buttons.Select(b => "[" + b.Key + "]")));
            foreach (string t in toasts) screen.WriteLine("-- toast " + Flat(t));
            foreach (string e in emails) screen.WriteLine(e);
            toasts.Clear();
            emails.Clear();
            screen.WriteLine();
            screen.Flush();
        }
    }
}
