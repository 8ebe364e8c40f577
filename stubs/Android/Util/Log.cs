// Stand-in for Mono.Android (the phone's OS): Android.Util.Log writes to standard error, and
// Android.Util.DisplayMetrics.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            return Write("D", tag, msg);
        }

        public static int Info(string tag, string msg)
        {
            return Write("I", tag, msg);
        }

        public static int Error(string tag, string msg)
        {
            return Write("E", tag, msg);
        }

        /// <summary>
        /// A null msg is written here as an empty message, where Android throws a
        /// NullPointerException.
        /// </summary>
        private static int Write(string priority, string tag, string msg)
        {
            var line = string.Format("{0}/{1}: {2}", priority, tag, msg);
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }
}
