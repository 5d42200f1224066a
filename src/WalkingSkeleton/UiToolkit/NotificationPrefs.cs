/*
 * Three toast switches kept in PlayerPrefs as 1 or 0; a missing key reads as on, and each set is
 * written and saved at once.
 */
using UnityEngine;

namespace WalkingSkeleton.UiToolkit
{
    public static class NotificationPrefs
    {
        private const string PrefMail = "cf_toast_mail";
        private const string PrefFlagAlerts = "cf_toast_flag_alerts";
        private const string PrefFriends = "cf_toast_friends";

        public static bool MailToasts
        {
            // Any stored nonzero value counts as on, not just 1.
            get => PlayerPrefs.GetInt(PrefMail, 1) != 0;
            set => Set(PrefMail, value);
        }

        public static bool FlagAlerts
        {
            get => PlayerPrefs.GetInt(PrefFlagAlerts, 1) != 0;
            set => Set(PrefFlagAlerts, value);
        }

        public static bool FriendPresence
        {
            get => PlayerPrefs.GetInt(PrefFriends, 1) != 0;
            set => Set(PrefFriends, value);
        }

        /// <summary>
        /// The three flag kinds follow FlagAlerts, and every other kind, null included, follows
        /// MailToasts; FriendPresence is not consulted here.
        /// </summary>
        public static bool ShouldToastMail(string kind)
        {
            return kind == "flag_attacked" || kind == "flag_burning" || kind == "flag_destroyed"
                ? FlagAlerts
                : MailToasts;
        }

        private static void Set(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
