using System;
using System.Threading;
using System.Threading.Tasks;

namespace WalkingSkeleton.Security
{
    /// <summary>
    /// Where the session's tokens are kept between runs. Each call may throw when storage fails.
    /// Nothing stored reads back as empty tokens.
    /// </summary>
    public interface ITokenStore
    {
        Task<SessionTokens> LoadAsync(CancellationToken cancellationToken);
        Task SaveAsync(SessionTokens tokens, CancellationToken cancellationToken);
        Task ClearAsync(CancellationToken cancellationToken);
    }

    public readonly struct SessionTokens
    {
        public SessionTokens(string accessToken, string refreshToken)
        {
            AccessToken = accessToken ?? string.Empty;
            RefreshToken = refreshToken ?? string.Empty;
        }

        public string AccessToken { get; }
        public string RefreshToken { get; }
    }

    /// <summary>
    /// The bearer and refresh tokens, kept in memory and persisted through the token store. Every
    /// change runs under one gate, so a rotation, an adopt and a clear never interleave.
    /// </summary>
    public sealed class SessionState : IDisposable
    {
        private readonly ITokenStore _store;
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);
        private string _accessToken = string.Empty;
        private string _refreshToken = string.Empty;

        public SessionState(ITokenStore store)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public bool IsAuthenticated => AccessToken.Length > 0 || RefreshToken.Length > 0;
        public string AccessToken => Volatile.Read(ref _accessToken);
        public string RefreshToken => Volatile.Read(ref _refreshToken);

        // Restores the persisted session; returns the refresh token now held, empty when none.
        public Task<string> LoadStoredAsync(CancellationToken cancellationToken) =>
            UnderGateAsync(async () =>
            {
                SessionTokens stored = await _store.LoadAsync(cancellationToken);
                Hold(stored);
                return RefreshToken;
            }, cancellationToken);

        // Imports a refresh token kept by an older client when no session is held; the access token
        // then comes from the next refresh. Returns the refresh token now held, empty when none.
        public Task<string> MigrateLegacyAsync(string refreshToken, CancellationToken cancellationToken) =>
            UnderGateAsync(async () =>
            {
                if (RefreshToken.Length == 0 && !string.IsNullOrEmpty(refreshToken))
                {
                    await PersistAsync(new SessionTokens(string.Empty, refreshToken), cancellationToken);
                }
                return RefreshToken;
            }, cancellationToken);

        // Persists first: when storage fails the exception surfaces and memory keeps the old tokens.
        public Task AdoptAsync(SessionTokens tokens, CancellationToken cancellationToken) =>
            UnderGateAsync(async () =>
            {
                await PersistAsync(tokens, cancellationToken);
                return true;
            }, cancellationToken);

        // Memory is wiped before the store, so a storage failure still leaves the client signed out.
        public Task ClearAsync(CancellationToken cancellationToken) =>
            UnderGateAsync(async () =>
            {
                Hold(new SessionTokens(null, null));
                await _store.ClearAsync(cancellationToken);
                return true;
            }, cancellationToken);

        // Single flight: callers queue at the gate. Unless forced, a caller whose rejected access token
        // has already been replaced (by the rotation it queued behind) skips the refresh, so concurrent
        // 401s spend the refresh token once. With no refresh token held nothing is sent.
        public Task RotateAsync(string rejectedAccessToken, bool force, Func<string, Task<SessionTokens>> refresh,
            CancellationToken cancellationToken) =>
            UnderGateAsync(async () =>
            {
                if (!force && !string.Equals(AccessToken, rejectedAccessToken ?? string.Empty, StringComparison.Ordinal))
                {
                    return false;
                }
                if (RefreshToken.Length == 0)
                {
                    return false;
                }
                SessionTokens issued = await refresh(RefreshToken);
                await PersistAsync(issued, cancellationToken);
                return true;
            }, cancellationToken);

        public void Dispose() => _gate.Dispose();

        private async Task PersistAsync(SessionTokens tokens, CancellationToken cancellationToken)
        {
            await _store.SaveAsync(tokens, cancellationToken);
            Hold(tokens);
        }

        private void Hold(SessionTokens tokens)
        {
            Volatile.Write(ref _accessToken, tokens.AccessToken ?? string.Empty);
            Volatile.Write(ref _refreshToken, tokens.RefreshToken ?? string.Empty);
        }

        private async Task<T> UnderGateAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken)
        {
            await _gate.WaitAsync(cancellationToken);
            try
            {
                return await action();
            }
            finally
            {
                _gate.Release();
            }
        }
    }
}
