/*
 * Declares logging for plain or formatted trace messages, for exceptions with an optional message,
 * and for named events.
 */
using System;

namespace RalriBex.Vr.Services.Interfaces
{
    public interface ILoggerService
    {
        void Trace(string message);

        void Trace(string formatMessage, params object[] parameters);

        void LogException(Exception exception);

        void LogException(string message, Exception exception);

        void TrackEvent(string eventName);
    }
}
