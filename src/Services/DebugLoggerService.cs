/*
 * Every method ends in Debug.WriteLine, whose calls are compiled in only when DEBUG is defined, so
 * builds without it log nothing here.
 */
using System;
using System.Diagnostics;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Services
{
    /// <summary>
    /// Writes logs to the debug output.
    /// </summary>
    public class DebugLoggerService : ILoggerService
    {
        public void Trace(string message)
        {
            Debug.WriteLine(message);
        }

        public void Trace(string formatMessage, params object[] parameters)
        {
            // This overload formats by String.Format rules, so literal braces in formatMessage
            // must be doubled.
            Debug.WriteLine(formatMessage, parameters);
        }

        public void LogException(Exception exception)
        {
            Debug.WriteLine(exception);
        }

        public void LogException(string message, Exception exception)
        {
            Debug.WriteLine("{0}: {1}", message, exception);
        }

        public void TrackEvent(string eventName)
        {
            Debug.WriteLine(eventName);
        }
    }
}
