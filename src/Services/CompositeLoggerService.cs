/*
 * Each public method wraps its call in a lambda and passes it to ForEach, which runs that lambda
 * against the stored array.
 */
using System;
using RalriBex.Vr.Services.Interfaces;

namespace RalriBex.Vr.Services
{
    /// <summary>
    /// Hands every call to each of its loggers, in order.
    /// </summary>
    public class CompositeLoggerService : ILoggerService
    {
        private readonly ILoggerService[] loggers;

        public CompositeLoggerService(params ILoggerService[] loggers)
        {
            // The array is kept as passed, not copied. With no arguments it is empty and every
            // call does nothing; an explicit null makes each call throw.
            this.loggers = loggers;
        }

        public void Trace(string message)
        {
            this.ForEach(x => x.Trace(message));
        }

        public void Trace(string formatMessage, params object[] parameters)
        {
            this.ForEach(x => x.Trace(formatMessage, parameters));
        }

        public void LogException(Exception exception)
        {
            this.ForEach(x => x.LogException(exception));
        }

        public void LogException(string message, Exception exception)
        {
            this.ForEach(x => x.LogException(message, exception));
        }

        public void TrackEvent(string eventName)
        {
            this.ForEach(x => x.TrackEvent(eventName));
        }

        /// <summary>
        /// An exception from one logger ends the loop, so the loggers after it miss that call.
        /// </summary>
        private void ForEach(Action<ILoggerService> action)
        {
            foreach (var logger in this.loggers)
            {
                action(logger);
            }
        }
    }
}
