// Stand-in for the smaller parts of Mono.Android that the app calls (Android.OS, Android.Util,
// Android.Net, Android.Graphics, Android.Runtime, Android.Resource, Java.Lang, Java.IO): a host
// for the app, not part of it.
using System;
using System.IO;

namespace Android.OS
{
    public class Bundle { }

    public interface IParcelable { }

    public static class Environment
    {
        /// <summary>
        /// This is a fixed path that Device.Run creates on the host, while a real device reports
        /// its own storage root.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File("/mnt/sdcard");
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        /// <summary>
        /// The density is fixed at 2, while a real device reports the density of its own screen.
        /// </summary>
        public float Density { get; } = 2.0f;
    }
}

namespace Android.Net
{
    public class Uri : Android.OS.IParcelable
    {
        public string Path { get; }
        Uri(string path) { Path = path; }
        public static Uri FromFile(Java.IO.File file) { return new Uri(file.AbsolutePath); }
        public override string ToString() { return "file://" + Path; }
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public int Width { get; }
        public int Height { get; }
        internal readonly string Name;
        internal Bitmap(string name, int width, int height) { Name = name; Width = width; Height = height; }
        public override string ToString() { return Name + " " + Width + "x" + Height; }
    }

    public static class BitmapFactory
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>Reads a PNG's size from its IHDR chunk; null where the file is missing or no PNG.</summary>
        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName)) return null;
            byte[] head = new byte[24];
            using (FileStream fs = File.OpenRead(pathName))
                if (fs.Read(head, 0, head.Length) < head.Length) return null;
            // Android's decoder also reads JPEG, GIF and WebP. Here anything without the PNG
            // signature gives null.
            for (int i = 0; i < Signature.Length; i++)
                if (head[i] != Signature[i]) return null;
            return new Bitmap(Path.GetFileName(pathName), BigEndian(head, 16), BigEndian(head, 20));
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
        readonly object value;
        internal Object(object value) { this.value = value; }
        public override string ToString() { return value?.ToString(); }
    }
}

namespace Java.IO
{
    public class File
    {
        public string Path { get; }
        public File(string pathname) { Path = pathname; }
        /// <summary>Resolved against the process's current directory, as Java resolves against user.dir.</summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public override string ToString() { return Path; }
    }
}
