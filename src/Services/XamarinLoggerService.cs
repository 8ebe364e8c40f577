/*
 * Implements ILoggerService by forwarding traces and events to Insights.Track and exceptions to
 * Insights.Report, attaching any message as extra data under a fixed key.
 */
using System;
using RalriBex.Vr.Services.Interfaces;
using Xamarin;

namespace RalriBex.Vr.Services
{
    public class XamarinLoggerService : ILoggerService
    {
        public void Trace(string message)
        {
            Insights.Track("Trace", "custom-message", message);
        }

        public void Trace(string formatMessage, params object[] parameters)
        {
            // string.Format throws a FormatException when the placeholders do not match the
            // parameters.
            Insights.Track("Trace", "custom-message", string.Format(formatMessage, parameters));
        }

        public void LogException(Exception exception)
        {
            Insights.Report(exception);
        }

        public void LogException(string message, Exception exception)
        {
            Insights.Report(exception, "custom-message", message);
        }

        public void TrackEvent(string eventName)
        {
            Insights.Track("Event", "event-message", eventName);
        }
    }
}
