/*
 * Keeps key-value pairs, each stamped with the local time when added, and treats an entry as gone
 * once its age reaches the timeout. Expiry is lazy: TryGetValue and ContainsKey check the age
 * through IsTimedOut and remove a stale entry when it is looked up, while GetKeys still returns
 * expired keys until a lookup removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Util.Collections
{
    /// <summary>
    /// Timed cache, uses a dictionary to store keys-values
    /// Timeouts happen when the value is retrieved (e.g. TryGetValue()),
    /// rather than happening at a time interval.
    /// Not thread safe, use in non-shared memory patterns
    /// or employ locking/interlocks to avoid race conditions.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class CacheDictionary<TKey, TValue>
    {
        private sealed class TimedValue
        {
            public TValue Value { get; set; }
            public DateTime CachedAt { get; set; }
        }

        private Dictionary<TKey, TimedValue> _cache;
        private TimeSpan _timeout;

        public CacheDictionary(TimeSpan timeout_)
        {
            _timeout = timeout_;
            _cache = new Dictionary<TKey, TimedValue>();
        }

        public void Add(TKey key_, TValue value_)
        {
            // Overwrites any existing entry for the key and restarts its age, so adding the same
            // key again refreshes its timeout.
            _cache[key_] = new TimedValue()
            {
                Value = value_,
                CachedAt = DateTime.Now
            };
        }

        public void Clear()
        {
            _cache.Clear();
        }

        public List<TKey> GetKeys()
        {
            return _cache.Keys.ToList();
        }

        public bool TryGetValue(TKey key_, out TValue value_)
        {
            if (_cache.TryGetValue(key_, out var result))
            {
                if (IsTimedOut(result))
                {
                    // Removing the stale entry here keeps it from being found again; with a
                    // 300-second timeout, an entry added at second 0 fails lookups from second 300
                    // on.
                    _cache.Remove(key_);

                    value_ = default;
                    return false;
                }

                value_ = result.Value;
                return true;
            }

            value_ = default;
            return false;
        }

        public bool ContainsKey(TKey key_)
        {
            if (_cache.TryGetValue(key_, out var result))
            {
                if (IsTimedOut(result))
                {
                    _cache.Remove(key_);
                    return false;
                }

                return true;
            }

            return false;
        }

        public bool Remove(TKey key_)
        {
            return _cache.Remove(key_);
        }

        private bool IsTimedOut(TimedValue timedVal_)
        {
            if (timedVal_ == null)
            {
                return true;
            }

            // The comparison is inclusive, so a zero timeout expires every entry on its first
            // lookup; DateTime.Now is local time, so a clock change shifts when entries expire.
            return (DateTime.Now - timedVal_.CachedAt) >= _timeout;
        }
    }
}
