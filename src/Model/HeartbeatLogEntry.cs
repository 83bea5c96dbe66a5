/*
 * Builds log entries for the heartbeat report, stamping each with the current UTC time and
 * replacing every non-empty sensitive value found in the message or the exception stack trace with
 * a fixed mask. Create takes the exception's full type name and stack trace, and routes both text
 * fields through Hide before storing them.
 */
using System;
using System.Collections.Generic;

namespace Obrolia.Tools.Heartbeat.Model
{
    /// <summary>
    /// A single log event captured in the heartbeat message: when it happened, its level, message,
    /// exception details and any correlation/version context.
    /// </summary>
    public class HeartbeatLogEntry
    {
        /// <summary>
        /// Fixed replacement written in place of each sensitive occurrence, whatever that
        /// occurrence's length.
        /// </summary>
        private const string Mask = "***";

        #region Properties

        /// <summary>
        /// Time the log event occurred.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Log severity.
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// Rendered log message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Exception type, when the log event carried one.
        /// </summary>
        public string ExceptionType { get; set; }

        /// <summary>
        /// Exception stack trace, when the log event carried one.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Correlation ID of the request/action that produced the log.
        /// </summary>
        public string CorrelationId { get; set; }

        /// <summary>
        /// Version of the service that produced the log.
        /// </summary>
        public string Version { get; set; }

        #endregion

        #region Factory

        /// <summary>
        /// Builds an entry stamped with the current UTC time, masking sensitive values in the message
        /// and the stack trace.
        /// </summary>
        public static HeartbeatLogEntry Create(
            string level,
            string message,
            Exception exception,
            string correlationId,
            string version,
            IEnumerable<string> sensitiveValues)
        {
            // With no exception, ExceptionType is null and Hide returns the null stack trace
            // unchanged, so both exception fields stay null.
            return new HeartbeatLogEntry
            {
                Timestamp = DateTime.UtcNow,
                Level = level,
                Message = Hide(message, sensitiveValues),
                ExceptionType = exception?.GetType().FullName,
                StackTrace = Hide(exception?.StackTrace, sensitiveValues),
                CorrelationId = correlationId,
                Version = version
            };
        }

        private static string Hide(string text, IEnumerable<string> sensitiveValues)
        {
            // A null text or a null value list leaves the text exactly as given.
            if (text == null || sensitiveValues == null) return text;
            foreach (var value in sensitiveValues)
            {
                // string.Replace throws on an empty search string, so null and empty values are
                // skipped.
                if (string.IsNullOrEmpty(value)) continue;
                // Replacements run in list order with ordinal matching, so order matters when
                // values overlap: with "abc" before "abcdef", "abcdef" first becomes "***def" and
                // the longer value then no longer matches.
                text = text.Replace(value, Mask);
            }
            return text;
        }

        #endregion
    }
}
