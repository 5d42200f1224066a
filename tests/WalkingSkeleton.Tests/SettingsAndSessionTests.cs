/*
 * Tests settings-driven pieces: map access resolution, tile URL building, problem-response text,
 * environment loading from Resources, and session token storage and rotation. The second class
 * changes Unity statics, so it restores Resources roots and persistentDataPath in finally blocks,
 * and each session test runs inside WithTempPrefs so SessionState instances share one throwaway
 * store and later instances see what earlier ones saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using WalkingSkeleton.Config;
using WalkingSkeleton.Map;
using WalkingSkeleton.NetProblem;
using WalkingSkeleton.Security;
using Xunit;

namespace WalkingSkeleton.Tests
{
    public class MapAccessAndProblemTextTests
    {
        [Fact]
        public void ClientMapAccessNeedsTheMapSettings()
        {
            var env = new EnvironmentConfig
            {
                environmentName = "Staging", mapStyleId = "streets-v2", mapStyleRevision = 2, mapAccessKey = "k",
                mapCacheMegabytes = 64, mapTileServerUrl = "http://127.0.0.1:1/tiles",
            };
            // With style, revision, key and cache size set, resolution succeeds and copies them
            // through unchanged.
            Assert.True(ClientMapAccess.TryResolve(env, false, out ResolvedMapAccess access, out string error));
            Assert.Null(error);
            Assert.Equal(("streets-v2", 2, "k", 64), (access.MapStyleId, access.StyleRevision, access.ApiKey, access.CacheMegabytes));

            // An empty key fails with an error naming the map access key, and a config holding
            // only the environment name fails with some error text.
            env.mapAccessKey = "";
            Assert.False(ClientMapAccess.TryResolve(env, true, out _, out error));
            Assert.Contains("map access key", error);
            Assert.False(ClientMapAccess.TryResolve(new EnvironmentConfig { environmentName = "Staging" }, false, out _, out error));
            Assert.False(string.IsNullOrWhiteSpace(error));
        }

        [Fact]
        public void TileUrlAndCacheNamespace()
        {
            const string server = "http://127.0.0.1:5080/tiles/";
            var source = new MapTilerRasterTileSource("streets-v2", 3, "a key", "Game/1.0", server);
            MapTileRequest request = source.CreateRequest(new MapTileId(19, 154394, 197054));
            // The URL joins the server, without doubling its trailing slash, to style/zoom/x/y.png
            // and appends the escaped key, where the space becomes %20, and the revision as v.
            Assert.Equal("http://127.0.0.1:5080/tiles/streets-v2/19/154394/197054.png?key=a%20key&v=3", request.Url);
            Assert.Equal("Game/1.0", request.UserAgent);

            var rekeyed = new MapTilerRasterTileSource("streets-v2", 3, "other", "Game/1.0", server);
            var revised = new MapTilerRasterTileSource("streets-v2", 4, "a key", "Game/1.0", server);
            var restyled = new MapTilerRasterTileSource("outdoor", 3, "a key", "Game/1.0", server);
            // The namespace ignores the key but changes with style and revision, so a new key
            // keeps the cached tiles while a new style or revision gets its own set.
            Assert.Equal(source.CacheNamespace, rekeyed.CacheNamespace);
            Assert.Equal(3, new HashSet<string> { source.CacheNamespace, revised.CacheNamespace, restyled.CacheNamespace }.Count);
            Assert.NotEmpty(source.Attributions);

            // An empty style, a revision of 0 and a non-HTTP server URL are all rejected by the
            // constructor.
            Assert.ThrowsAny<ArgumentException>(() => new MapTilerRasterTileSource("", 3, "k", "ua", server));
            Assert.ThrowsAny<ArgumentException>(() => new MapTilerRasterTileSource("streets-v2", 0, "k", "ua", server));
            Assert.ThrowsAny<ArgumentException>(() => new MapTilerRasterTileSource("streets-v2", 3, "k", "ua", "ftp://127.0.0.1/"));
        }

        [Fact]
        public void ProblemTextFromProblemBodiesOnly()
        {
            // detail is preferred over title when both exist, and title is used when detail is
            // absent.
            Assert.Equal("That name is taken.", ProblemDetailsText.Extract(
                "{\"type\":\"about:blank\",\"title\":\"Conflict\",\"status\":409,\"detail\":\"That name is taken.\",\"code\":\"NAME_TAKEN\"}"));
            Assert.Equal("Not Found", ProblemDetailsText.Extract("{\"title\":\"Not Found\",\"status\":404}"));
            // A body with neither field, plain text, truncated JSON or an empty string all yield
            // null.
            Assert.Null(ProblemDetailsText.Extract("{\"status\":500}"));
            Assert.Null(ProblemDetailsText.Extract("Internal Server Error"));
            Assert.Null(ProblemDetailsText.Extract("{\"title\":\"Conf"));
            Assert.Null(ProblemDetailsText.Extract(""));
        }
    }

    // These change Unity's static state (Resources roots, persistentDataPath, PlayerPrefs).
    [Collection("Unity statics")]
    public class EnvironmentAndSessionTests
    {
        /// <summary>
        /// Destroys the settings asset Resources already loaded, so the next EnsureResolvedAsync
        /// reads from whatever roots are in place.
        /// </summary>
        static void ForgetSettingsAsset() => UnityEngine.Object.DestroyImmediate(Resources.Load<TextAsset>(EnvironmentSelector.ResourcePath));

        [Fact]
        public async Task EnvironmentSelectorOnMissingMalformedAndShippedFile()
        {
            string temp = Directory.CreateTempSubdirectory().FullName;
            var shipped = new List<string>(Resources.Roots);
            try
            {
                ForgetSettingsAsset();
                Resources.Roots.Clear();
                Resources.Roots.Add(temp);
                var missing = await Assert.ThrowsAsync<EnvironmentConfigException>(EnvironmentSelector.EnsureResolvedAsync);
                Assert.Contains("no server settings", missing.Message);

                // A settings file cut off mid-object must be reported as damaged, not as missing.
                File.WriteAllText(Path.Combine(temp, EnvironmentSelector.ResourcePath + ".json"), "{\"apiBaseUrl\": \"http://127.0.0.1:1\",");
                var malformed = await Assert.ThrowsAsync<EnvironmentConfigException>(EnvironmentSelector.EnsureResolvedAsync);
                Assert.Contains("damaged", malformed.Message);

                ForgetSettingsAsset();
                Resources.Roots.Clear();
                Resources.Roots.AddRange(shipped);
                // With the loaded asset dropped and the shipped roots restored, the real settings
                // resolve to the loopback development server.
                await EnvironmentSelector.EnsureResolvedAsync();
                EnvironmentConfig env = EnvironmentSelector.Active;
                Assert.Equal(("Development", "http://127.0.0.1:5080", "ws://127.0.0.1:5080/ws"), (env.environmentName, env.apiBaseUrl, env.realtimeGatewayUrl));
                // The shipped settings take the map's tiles from the same loopback server.
                Assert.True(ClientMapAccess.TryResolve(env, false, out ResolvedMapAccess access, out _));
                var source = new MapTilerRasterTileSource(access.MapStyleId, access.StyleRevision, access.ApiKey, "ua");
                Assert.StartsWith("http://127.0.0.1:5080/tiles/", source.CreateRequest(new MapTileId(3, 1, 2)).Url);
            }
            finally
            {
                Resources.Roots.Clear();
                Resources.Roots.AddRange(shipped);
                Directory.Delete(temp, true);
            }
        }

        /// <summary>
        /// Points persistentDataPath at a new empty directory for the body, then restores the old
        /// path and deletes the directory even when the body throws.
        /// </summary>
        static async Task WithTempPrefs(Func<Task> body)
        {
            string previous = Application.persistentDataPath;
            string temp = Directory.CreateTempSubdirectory().FullName;
            Application.persistentDataPath = temp;
            try { await body(); }
            finally { Application.persistentDataPath = previous; Directory.Delete(temp, true); }
        }

        [Fact]
        public Task AdoptLoadAndClearThroughPlayerPrefs() => WithTempPrefs(async () =>
        {
            var ct = CancellationToken.None;
            // Three SessionState instances use the store in turn, so each later one sees only what
            // the earlier ones persisted.
            using (var first = new SessionState(new PlayerPrefsTokenStore()))
            {
                Assert.Equal("", await first.LoadStoredAsync(ct));
                Assert.False(first.IsAuthenticated);
                await first.AdoptAsync(new SessionTokens("access-1", "refresh-1"), ct);
            }

            using (var second = new SessionState(new PlayerPrefsTokenStore()))
            {
                // Loading returns the saved refresh token and also restores the saved access
                // token.
                Assert.Equal("refresh-1", await second.LoadStoredAsync(ct));
                Assert.Equal("access-1", second.AccessToken);
                Assert.True(second.IsAuthenticated);
                // A legacy token never replaces a held session.
                Assert.Equal("refresh-1", await second.MigrateLegacyAsync("legacy", ct));
                // Clear empties both tokens in memory and in the store, as the third instance
                // finding nothing shows.
                await second.ClearAsync(ct);
                Assert.Equal(("", ""), (second.AccessToken, second.RefreshToken));
            }

            using (var third = new SessionState(new PlayerPrefsTokenStore()))
            {
                Assert.Equal("", await third.LoadStoredAsync(ct));
                // With no held session the legacy token is returned, yet no access token appears.
                Assert.Equal("legacy", await third.MigrateLegacyAsync("legacy", ct));
                Assert.Equal("", third.AccessToken);
            }
        });

        [Fact]
        public Task TwoConcurrent401sShareOneRotation() => WithTempPrefs(async () =>
        {
            var ct = CancellationToken.None;
            using var session = new SessionState(new PlayerPrefsTokenStore());
            await session.AdoptAsync(new SessionTokens("access-1", "refresh-1"), ct);
            var spent = new List<string>();
            var serverAnswers = new TaskCompletionSource<bool>();
            // Records each refresh token spent and waits on serverAnswers, so both rotations are
            // in flight before any answer; the new tokens are numbered spent.Count plus 1.
            Func<string, Task<SessionTokens>> refresh = async refreshToken =>
            {
                spent.Add(refreshToken);
                await serverAnswers.Task;
                return new SessionTokens("access-" + (spent.Count + 1), "refresh-" + (spent.Count + 1));
            };

            // Both calls were rejected holding access-1.
            Task first = session.RotateAsync("access-1", false, refresh, ct);
            Task second = session.RotateAsync("access-1", false, refresh, ct);
            // Releasing the answer only after both calls started means the second call had to join
            // the first one's pending rotation.
            serverAnswers.SetResult(true);
            await Task.WhenAll(first, second);
            // One refresh was spent, so spent.Count is 1 and the tokens become access-2 and
            // refresh-2.
            Assert.Equal(new[] { "refresh-1" }, spent);
            Assert.Equal(("access-2", "refresh-2"), (session.AccessToken, session.RefreshToken));

            // A forced rotation refreshes whatever token is current, and persists the result.
            await session.RotateAsync(null, true, refresh, ct);
            // The forced rotation with no rejected token spent refresh-2, making spent.Count 2 and
            // the new pair access-3 and refresh-3, which a fresh instance then loads from the
            // store.
            Assert.Equal(new[] { "refresh-1", "refresh-2" }, spent);
            using var reloaded = new SessionState(new PlayerPrefsTokenStore());
            Assert.Equal("refresh-3", await reloaded.LoadStoredAsync(ct));
        });
    }
}
