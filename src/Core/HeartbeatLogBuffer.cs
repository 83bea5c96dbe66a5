/*
 * Keeps the most recent log entries in arrival order under one lock, so producers calling Add and
 * a sender calling Drain can run on different threads. Each send drains everything into a separate
 * list, and if that send fails, Requeue puts those entries back in front of any added meanwhile.
 * Both Add and Requeue trim from the front, so whenever the buffer goes over capacity the oldest
 * entries are dropped first.
 */
using System.Collections.Generic;
using Obrolia.Tools.Heartbeat.Model;

namespace Obrolia.Tools.Heartbeat.Core
{
    /// <summary>
    /// In-memory, bounded buffer of recent log entries waiting to be reported in the next
    /// heartbeat message.
    /// </summary>
    /// <remarks>
    /// When the buffer exceeds its capacity, the oldest entries are evicted. Entries are drained on
    /// each send and can be re-queued after a failed send.
    /// </remarks>
    public class HeartbeatLogBuffer
    {
        #region Constants

        /// <summary>
        /// Default capacity used when none is supplied.
        /// </summary>
        public const int DefaultCapacity = 10;

        #endregion

        #region Fields

        private readonly int _capacity;
        /// <summary>
        /// Guards every read and write of _entries, including the read in Count.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Index 0 holds the oldest entry, because Add appends and trimming removes from the front.
        /// </summary>
        private readonly List<HeartbeatLogEntry> _entries = new List<HeartbeatLogEntry>();

        #endregion

        #region Construction

        /// <summary>
        /// Creates a buffer that keeps at most the given number of entries.
        /// </summary>
        /// <param name="capacity">Maximum entries kept; non-positive values fall back to <see cref="DefaultCapacity"/>.</param>
        public HeartbeatLogBuffer(int capacity = DefaultCapacity)
        {
            // A capacity of 0 or -5 becomes 10, so _capacity is always at least 1.
            _capacity = capacity > 0 ? capacity : DefaultCapacity;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of entries currently buffered.
        /// </summary>
        public int Count
        {
            get { lock (_sync) return _entries.Count; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Adds an entry, evicting the oldest one when the buffer would exceed its capacity.
        /// </summary>
        public void Add(HeartbeatLogEntry entry)
        {
            lock (_sync)
            {
                _entries.Add(entry);
                TrimToCapacity();
            }
        }

        /// <summary>
        /// Returns all buffered entries and clears the buffer.
        /// </summary>
        public List<HeartbeatLogEntry> Drain()
        {
            lock (_sync)
            {
                // Copies before clearing so the returned list belongs to the caller and later Add
                // calls do not change it.
                var drained = new List<HeartbeatLogEntry>(_entries);
                _entries.Clear();
                return drained;
            }
        }

        /// <summary>
        /// Puts entries back at the front of the buffer (oldest first), used after a failed send.
        /// </summary>
        public void Requeue(IEnumerable<HeartbeatLogEntry> entries)
        {
            lock (_sync)
            {
                // Requeued entries go ahead of anything added since the drain and are therefore
                // trimmed first: with capacity 10, 4 new entries plus 8 requeued ones make 12, and
                // the 2 oldest requeued entries are removed.
                _entries.InsertRange(0, entries);
                TrimToCapacity();
            }
        }

        #endregion

        #region Private / Protected Methods

        private void TrimToCapacity()
        {
            // Zero or negative while within capacity; otherwise the count of oldest entries
            // removed in one RemoveRange call.
            var overflow = _entries.Count - _capacity;
            if (overflow > 0)
            {
                _entries.RemoveRange(0, overflow);
            }
        }

        #endregion
    }
}
