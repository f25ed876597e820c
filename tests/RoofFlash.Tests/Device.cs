using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoofFlash.Tests
{
    /// <summary>
    /// Runs the app as a user does: a fresh launcher process on the stand-in device, commands typed
    /// on its standard input, with http_proxy pointing at an image server of the test's choosing.
    /// </summary>
    public sealed class Device : IDisposable
    {
        public const string App = "/mnt/sdcard/documents/ExactFlashing/";
        static readonly string Bin = AppContext.BaseDirectory;
        public static readonly string ServerFiles = Path.GetFullPath(Path.Combine(Bin, "../../../../../stubs/ImageServer/files"));

        Process server;
        string proxy;

        /// <summary>A device with an empty /mnt/sdcard/documents, served by FOLDER, or by no server at all.</summary>
        public Device(string folder)
        {
            if (Directory.Exists("/mnt/sdcard/documents")) Directory.Delete("/mnt/sdcard/documents", true);
            int port = FreePort();
            proxy = "http://127.0.0.1:" + port;
            if (folder == null) return;
            var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(Bin, "RoofFlash.ImageServer.dll"), folder }) { RedirectStandardOutput = true };
            start.Environment["IMAGE_SERVER_PORT"] = port.ToString();
            server = Process.Start(start);
            server.StandardOutput.ReadLine();
            _ = server.StandardOutput.ReadToEndAsync();
        }

        /// <summary>Starts the app, types the commands and returns the screen; the app must end cleanly.
        /// LOCALE, where given, is the phone's language setting.</summary>
        public string Run(string commands, string locale = null)
        {
            var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(Bin, "RoofFlash.Launcher.dll") })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["http_proxy"] = proxy;
            if (locale != null) start.Environment["LC_ALL"] = locale;
            using Process app = Process.Start(start);
            app.StandardInput.Write(string.Join("\n", commands.Split('\n').Select(l => l.Trim())) + "\n");
            app.StandardInput.Close();
            string screen = app.StandardOutput.ReadToEnd();
            Assert.True(app.WaitForExit(60000));
            Assert.True(app.ExitCode == 0, screen);
            return screen;
        }

        /// <summary>The screen after the last command.</summary>
        public static string Last(string screen) { return screen.Substring(screen.LastIndexOf("\n> ", StringComparison.Ordinal) + 1); }

        /// <summary>The view's line on the screen after the last command.</summary>
        public static string View(string screen, string id)
        {
            return Last(screen).Split('\n').First(l => l.StartsWith(id + " ", StringComparison.Ordinal));
        }

        /// <summary>Commands that switch the company to MM, once the app has made its folders.</summary>
        public static string Millimetres
        {
            get
            {
                int mm = Directory.GetDirectories(App + "Images").Select(Path.GetFileName).ToList().IndexOf("MM");
                return "tap btnEditC\npick spinnerMeasurements " + mm + "\ntap btn_Save\npress OK";
            }
        }

        /// <summary>Where the app's grid shows a shape: the unit folder's order, as the app reads it.</summary>
        public static int GridIndex(string unit, string png)
        {
            return Array.FindIndex(new DirectoryInfo(App + "Images/" + unit).GetFiles("*.png*"), f => f.Name == png);
        }

        /// <summary>An image-server folder holding just these shapes, templates given, for the trial's unit folder.</summary>
        public static string Folder(string unit, Dictionary<string, string> shapes, params string[] extraReadmeLines)
        {
            string root = Path.Combine(Path.GetTempPath(), "roofflash-" + Guid.NewGuid().ToString("N"));
            string dir = Path.Combine(root, "ExactFlashing/Trial", unit);
            Directory.CreateDirectory(dir);
            foreach (var shape in shapes)
            {
                File.Copy(Path.Combine(ServerFiles, "ExactFlashing/Trial/English/Apron_AB.png"), Path.Combine(dir, shape.Key + ".png"));
                File.WriteAllText(Path.Combine(dir, shape.Key + ".xml"), "<Flashing>" + shape.Value + "</Flashing>");
            }
            File.WriteAllLines(Path.Combine(dir, "EFReadme.txt"), extraReadmeLines.Concat(shapes.Keys.Select(k => k + ".png")));
            return root;
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            if (server == null) return;
            server.Kill();
            server.WaitForExit();
        }
    }
}
