// Stand-in for Xamarin.Insights, the client of an analytics server (not served by any registry):
// what it is given is written to standard error.
using System;

namespace Xamarin
{
    public static class Insights
    {
        public static void Track(string trackIdentifier, string key, string value)
        {
            Console.Error.WriteLine("Insights track {0}: {1}={2}", trackIdentifier, key, value);
        }

        public static void Report(Exception exception)
        {
            Console.Error.WriteLine("Insights report: {0}", exception);
        }

        public static void Report(Exception exception, string key, string value)
        {
            Console.Error.WriteLine("Insights report {0}={1}: {2}", key, value, exception);
        }
    }
}
