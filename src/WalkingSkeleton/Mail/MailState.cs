using System;
using System.Collections.Generic;

namespace WalkingSkeleton.Mail
{
    /// <summary>
    /// Client-side inbox cache: mail ordered by id (oldest first), one entry per id.
    /// Pure — no UnityEngine, no transport. Every change raises <see cref="Changed"/>.
    /// </summary>
    public class MailState
    {
        private readonly List<MailEntry> _messages = new List<MailEntry>();

        public event Action Changed;

        public IReadOnlyList<MailEntry> Messages => _messages;

        /// <summary>Inserts one mail by id; true only when the id was not held before.</summary>
        public bool Upsert(MailEntry entry)
        {
            int i = IndexOf(entry.Id);
            if (i >= 0) return false;
            _messages.Insert(~i, entry);
            Changed?.Invoke();
            return true;
        }

        /// <summary>Replaces the whole inbox.</summary>
        public void Reset(List<MailEntry> entries)
        {
            _messages.Clear();
            foreach (var e in entries ?? new List<MailEntry>()) { int i = IndexOf(e.Id); if (i < 0) _messages.Insert(~i, e); }
            Changed?.Invoke();
        }

        public void MarkRead(long[] ids)
        {
            bool changed = false;
            foreach (long id in ids ?? Array.Empty<long>())
            {
                int i = IndexOf(id);
                if (i < 0 || _messages[i].Read) continue;
                var m = _messages[i];
                _messages[i] = new MailEntry(m.Id, m.MessageId, m.Kind, m.SenderUsername, m.Body, m.FlagId, true, m.SentAtUnixMs);
                changed = true;
            }
            if (changed) Changed?.Invoke();
        }

        public bool Remove(long id)
        {
            int i = IndexOf(id);
            if (i < 0) return false;
            _messages.RemoveAt(i);
            Changed?.Invoke();
            return true;
        }

        private int IndexOf(long id)
        {
            int lo = 0, hi = _messages.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                long v = _messages[mid].Id;
                if (v == id) return mid;
                if (v < id) lo = mid + 1; else hi = mid - 1;
            }
            return ~lo;
        }
    }
}
