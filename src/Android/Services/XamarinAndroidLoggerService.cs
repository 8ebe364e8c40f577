/*
 * Every method writes one line under the same tag, so filtering the Android log on "RalriBex.Vr"
 * shows all of the app's output.
 */
using System;
using Android.Util;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Android.Services
{
    /// <summary>
    /// Writes to the Android log under one tag: traces as debug, events as info, exceptions as
    /// errors.
    /// </summary>
    public class XamarinAndroidLoggerService : ILoggerService
    {
        private const string Tag = "RalriBex.Vr";

        public void Trace(string message)
        {
            Log.Debug(Tag, message);
        }

        public void Trace(string formatMessage, params object[] parameters)
        {
            // string.Format throws FormatException when the message refers to more placeholders
            // than there are parameters.
            Log.Debug(Tag, string.Format(formatMessage, parameters));
        }

        public void LogException(Exception exception)
        {
            Log.Error(Tag, exception.ToString());
        }

        public void LogException(string message, Exception exception)
        {
            // The exception's ToString adds its type, message and stack trace on a new line after
            // the message.
            Log.Error(Tag, message + Environment.NewLine + exception);
        }

        public void TrackEvent(string eventName)
        {
            Log.Info(Tag, "Event: " + eventName);
        }
    }
}
