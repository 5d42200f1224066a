using System;
using System.Threading.Tasks;
using UnityEngine;

namespace WalkingSkeleton.Config
{
    /// <summary>
    /// Resolves the environment this build talks to from the settings file shipped under Resources.
    /// </summary>
    public static class EnvironmentSelector
    {
        // Resources/EnvironmentConfig.json
        public const string ResourcePath = "EnvironmentConfig";

        public static EnvironmentConfig Active { get; private set; }

        // Reads the file on every call (the game makes one per boot); Active changes only on success.
        public static async Task EnsureResolvedAsync()
        {
            TextAsset file = Resources.Load<TextAsset>(ResourcePath);
            if (file == null)
            {
                throw new EnvironmentConfigException(
                    "This build has no server settings, so it cannot find the realm. Please reinstall the game.");
            }

            EnvironmentConfig config;
            try
            {
                config = JsonUtility.FromJson<EnvironmentConfig>(file.text);
            }
            catch (ArgumentException e)
            {
                throw Damaged(e);
            }

            // Settings without both server addresses are as unusable as unreadable ones.
            if (config == null || !IsAbsolute(config.apiBaseUrl) || !IsAbsolute(config.realtimeGatewayUrl))
            {
                throw Damaged(null);
            }

            Active = config;
        }

        private static bool IsAbsolute(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out _);
        }

        private static EnvironmentConfigException Damaged(Exception cause)
        {
            return new EnvironmentConfigException(
                "This build's server settings are damaged, so it cannot find the realm. Please reinstall the game.", cause);
        }
    }
}
