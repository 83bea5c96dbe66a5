/*
 * Unit tests for how HeartbeatLogBuffer bounds and orders its entries and how
 * HeartbeatLogEntry.Create masks sensitive text; no server or logger is involved.
 */
using System;
using System.Linq;
using Obrolia.Tools.Heartbeat.Core;
using Obrolia.Tools.Heartbeat.Model;
using Xunit;

namespace Heartbeat.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Each entry's message is its number, so the order can be read from the messages.
        /// </summary>
        private static HeartbeatLogEntry Entry(int i) => new HeartbeatLogEntry { Message = i.ToString() };

        [Fact]
        public void BufferOverCapacityDropsOldest()
        {
            var buffer = new HeartbeatLogBuffer(3);
            // Adding 1 to 5 at capacity 3 drops 1 and 2, keeping the newest three in order; Drain
            // then leaves the buffer empty.
            for (var i = 1; i <= 5; i++)
                buffer.Add(Entry(i));
            Assert.Equal(new[] { "3", "4", "5" }, buffer.Drain().Select(e => e.Message));
            Assert.Equal(0, buffer.Count);

            // A capacity of 0 falls back to DefaultCapacity; adding 11 entries checks that the
            // count stops there.
            var fallback = new HeartbeatLogBuffer(0);
            for (var i = 1; i <= 11; i++)
                fallback.Add(Entry(i));
            Assert.Equal(HeartbeatLogBuffer.DefaultCapacity, fallback.Count);
        }

        [Fact]
        public void RequeueGoesAheadOfNewerEntriesAndIsTrimmedFirst()
        {
            var buffer = new HeartbeatLogBuffer(3);
            buffer.Add(Entry(1));
            buffer.Add(Entry(2));
            var failedSend = buffer.Drain();
            buffer.Add(Entry(3));
            buffer.Add(Entry(4));
            // The requeued 1 and 2 go ahead of 3 and 4, giving 1,2,3,4; trimming to 3 drops the
            // oldest, 1, leaving 2,3,4.
            buffer.Requeue(failedSend);
            Assert.Equal(new[] { "2", "3", "4" }, buffer.Drain().Select(e => e.Message));
        }

        [Fact]
        public void CreateMasksEachNonEmptySensitiveValue()
        {
            Exception exception;
            // Throwing the exception gives it a stack trace, which an exception that was only
            // constructed lacks.
            try { throw new InvalidOperationException("boom"); }
            catch (Exception e) { exception = e; }

            var entry = HeartbeatLogEntry.Create("Error", "login with s3cret failed", exception, "c1", "2.0",
                new[] { null, "", "s3cret", nameof(CreateMasksEachNonEmptySensitiveValue) });

            Assert.Equal("login with *** failed", entry.Message);
            Assert.Equal(typeof(InvalidOperationException).FullName, entry.ExceptionType);
            Assert.Contains("***", entry.StackTrace);
            Assert.DoesNotContain(nameof(CreateMasksEachNonEmptySensitiveValue), entry.StackTrace);
        }

        [Fact]
        public void CreateWithoutExceptionLeavesItsFieldsNull()
        {
            // Null context, version and sensitive list are accepted.
            var entry = HeartbeatLogEntry.Create("Information", "plain", null, null, null, null);
            Assert.Equal("plain", entry.Message);
            Assert.Null(entry.ExceptionType);
            Assert.Null(entry.StackTrace);
        }
    }
}
