/*
 * Deduplicates receipt ids over a sliding window: a set answers whether an id was seen, and a
 * queue in arrival order evicts the oldest id once more than capacity ids are held.
 */
using System;
using System.Collections.Generic;

namespace WalkingSkeleton.Lifecycle
{
    public sealed class RewardReceiptTracker
    {
        private readonly int _capacity;
        private readonly HashSet<string> _receipts =
            new HashSet<string>(StringComparer.Ordinal);
        private readonly Queue<string> _order;

        public RewardReceiptTracker(int capacity = 256)
        {
            if (capacity < 1) throw new ArgumentOutOfRangeException(nameof(capacity));
            _capacity = capacity;
            _order = new Queue<string>(capacity);
        }

        public bool TryAccept(string receiptId)
        {
            // Null or blank ids are accepted without being recorded.
            if (string.IsNullOrWhiteSpace(receiptId)) return true;
            if (!_receipts.Add(receiptId)) return false;

            _order.Enqueue(receiptId);
            // With capacity 2, accepting a, b and c drops a, so a later a passes again.
            if (_order.Count > _capacity) _receipts.Remove(_order.Dequeue());
            return true;
        }

        public void Clear()
        {
            _receipts.Clear();
            _order.Clear();
        }
    }
}
