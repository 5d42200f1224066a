/*
 * Holds one inbox mail that cannot change after construction; the constructor stores each value
 * once and swaps any null string for an empty one.
 */
namespace WalkingSkeleton.Mail
{
    public readonly struct MailEntry
    {
        public MailEntry(
            long id,
            string messageId,
            string kind,
            string senderUsername,
            string body,
            string flagId,
            bool read,
            long sentAtUnixMs)
        {
            Id             = id;
            // Null becomes an empty string here and in the next four fields, so callers can read
            // these strings without null checks.
            MessageId      = messageId ?? "";
            Kind           = kind ?? "";
            SenderUsername = senderUsername ?? "";
            Body           = body ?? "";
            FlagId         = flagId ?? "";
            // Read, the id and the send time are stored as given, with no range checks.
            Read           = read;
            SentAtUnixMs   = sentAtUnixMs;
        }

        public long   Id             { get; }
        public string MessageId      { get; }
        public string Kind           { get; }
        public string SenderUsername { get; }
        public string Body           { get; }
        public string FlagId         { get; }
        public bool   Read           { get; }
        public long   SentAtUnixMs   { get; }
    }
}
