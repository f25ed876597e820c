// Stand-in launcher: the host's part of starting the app. It runs the stand-in device on the
// activity whose [Activity] attribute says MainLauncher = true, with commands from standard input.
using System;
using System.Linq;
using System.Reflection;
using Android.App;

Type launcher = typeof(RoofFlash.Resource).Assembly.GetTypes()
    .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
return Android.Device.Run(launcher, Console.In, Console.Out);
