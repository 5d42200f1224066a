/*
 * Persists the access and refresh token pair as two PlayerPrefs strings, reads them back, and
 * deletes them. Every method completes synchronously and returns an already-finished task, and
 * none of them looks at the cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace WalkingSkeleton.Security
{
    /// <summary>
    /// Keeps the session's tokens in PlayerPrefs, written to disk at once.
    /// </summary>
    public sealed class PlayerPrefsTokenStore : ITokenStore
    {
        private const string PrefAccessToken = "cf_session_access_token";
        private const string PrefRefreshToken = "cf_session_refresh_token";

        public Task<SessionTokens> LoadAsync(CancellationToken cancellationToken)
        {
            // Absent keys read as empty strings, so a device that never saved tokens loads a
            // SessionTokens holding two empty strings.
            return Task.FromResult(new SessionTokens(
                PlayerPrefs.GetString(PrefAccessToken, string.Empty),
                PlayerPrefs.GetString(PrefRefreshToken, string.Empty)));
        }

        public Task SaveAsync(SessionTokens tokens, CancellationToken cancellationToken)
        {
            PlayerPrefs.SetString(PrefAccessToken, tokens.AccessToken);
            PlayerPrefs.SetString(PrefRefreshToken, tokens.RefreshToken);
            PlayerPrefs.Save();
            return Task.CompletedTask;
        }

        public Task ClearAsync(CancellationToken cancellationToken)
        {
            // After the keys are deleted and saved, a later LoadAsync sees empty strings again.
            PlayerPrefs.DeleteKey(PrefAccessToken);
            PlayerPrefs.DeleteKey(PrefRefreshToken);
            PlayerPrefs.Save();
            return Task.CompletedTask;
        }
    }
}
