using System;
using System.Collections.Generic;

namespace WalkingSkeleton.Chat
{
    /// <summary>
    /// One chat message, as cached client-side: its sequence number, the channel it was sent to,
    /// the sender's account id and display name, the body and the send time.
    /// </summary>
    public readonly struct ChatEntry
    {
        public ChatEntry(long seq, string channel, string accountId, string username, string body, long sentAtUnixMs)
        {
            // Null strings become empty, so readers never see null; an empty Channel is later
            // refused by Upsert.
            Seq = seq; Channel = channel ?? ""; AccountId = accountId ?? "";
            Username = username ?? ""; Body = body ?? ""; SentAtUnixMs = sentAtUnixMs;
        }
        public long Seq { get; }
        public string Channel { get; }
        public string AccountId { get; }
        public string Username { get; }
        public string Body { get; }
        public long SentAtUnixMs { get; }
    }

    /// <summary>
    /// Client-side chat cache: messages per channel, seq-ordered for incremental refresh
    /// (<c>since</c> = the latest seq held). Pure — no UnityEngine, no transport.
    /// <see cref="ActiveChannel"/> is the channel being shown; switching raises
    /// <see cref="Changed"/> so the view re-renders from this state. Only the newest
    /// <see cref="MaxPerChannel"/> messages per channel are kept.
    /// </summary>
    public sealed class ChatState
    {
        /// <summary>The channel the state starts on.</summary>
        public const string DefaultChannel = "general";

        /// <summary>History kept per channel; older messages are dropped.</summary>
        public const int MaxPerChannel = 100;

        private static readonly IReadOnlyList<ChatEntry> Empty = Array.Empty<ChatEntry>();

        private readonly Dictionary<string, List<ChatEntry>> _channels = new Dictionary<string, List<ChatEntry>>(StringComparer.Ordinal);
        private string _activeChannel = DefaultChannel;

        /// <summary>Raised with the channel that changed (upserts) or with the NEW active channel (switch).</summary>
        public event Action<string> Changed;

        /// <summary>The channel being shown right now.</summary>
        public string ActiveChannel
        {
            get => _activeChannel;
            set
            {
                // Null, empty or whitespace falls back to the default channel, so the active
                // channel is never blank.
                string next = string.IsNullOrWhiteSpace(value) ? DefaultChannel : value;
                // Setting the current channel again raises nothing.
                if (next == _activeChannel) return;
                _activeChannel = next;
                Changed?.Invoke(next);
            }
        }

        /// <summary>
        /// Inserts one message, idempotent: a seq already held (re-fetch, overlapping poll)
        /// is a silent no-op. Out-of-order arrivals slot in by seq;
        /// the common append case is O(1). Returns true when it was new.
        /// </summary>
        public bool Upsert(ChatEntry entry)
        {
            // Seq zero or below, or a message with no channel, is rejected before a channel list
            // is created, so no empty bucket is left behind.
            if (entry.Seq <= 0 || string.IsNullOrEmpty(entry.Channel)) return false;
            if (!_channels.TryGetValue(entry.Channel, out var list)) _channels[entry.Channel] = list = new List<ChatEntry>();
            // Any seq above the current tail is appended directly; only out-of-order or repeated
            // seqs take the search path.
            if (list.Count == 0 || entry.Seq > list[list.Count - 1].Seq) list.Add(entry);
            else
            {
                // The list stays strictly seq-ascending with no duplicates, which is what lets
                // BinarySearch find an existing seq or, through its complement, the insert point.
                // Example: seqs [3, 5, 9] with 7 gives ~3, so 7 goes in at index 3.
                int i = list.BinarySearch(entry, SeqComparer.Instance);
                if (i >= 0) return false;
                list.Insert(~i, entry);
            }
            // Trimming drops from the front, so the oldest seqs go first: at 101 entries,
            // RemoveRange(0, 1) leaves the newest 100. A late message older than everything held
            // is inserted and then trimmed straight away, yet still returns true and raises
            // Changed.
            if (list.Count > MaxPerChannel) list.RemoveRange(0, list.Count - MaxPerChannel);
            Changed?.Invoke(entry.Channel);
            return true;
        }

        /// <summary>Upserts a batch; returns the new count.</summary>
        public int UpsertRange(IEnumerable<ChatEntry> entries)
        {
            int added = 0;
            // Each entry raises its own Changed event; duplicates and invalid entries are not
            // counted.
            foreach (var e in entries) if (Upsert(e)) added++;
            return added;
        }

        /// <summary>A channel's backlog, seq-ascending (oldest first); empty for an unknown channel.</summary>
        public IReadOnlyList<ChatEntry> Messages(string channel)
            => _channels.TryGetValue(channel ?? "", out var list) ? list : Empty;

        /// <summary>The newest cached message in a channel — the incremental refresh's <c>since</c> anchor.</summary>
        public ChatEntry? Latest(string channel)
        {
            var list = Messages(channel);
            return list.Count == 0 ? (ChatEntry?)null : list[list.Count - 1];
        }

        private sealed class SeqComparer : IComparer<ChatEntry>
        {
            public static readonly SeqComparer Instance = new SeqComparer();
            public int Compare(ChatEntry x, ChatEntry y) => x.Seq.CompareTo(y.Seq);
        }
    }
}
