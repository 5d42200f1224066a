using System;

namespace WalkingSkeleton.Map
{
    /// <summary>
    /// Puts a tile URL in the form handed to UnityWebRequest.
    /// </summary>
    public static class MapTileNetworkPolicy
    {
        // The fragment is never sent, and an empty query ("?" or only "&") is dropped; the flag says
        // whether a query was removed.
        public static Uri NormalizeForWebRequest(Uri url, out bool safeQueryWasStripped)
        {
            if (url == null || !url.IsAbsoluteUri)
            {
                throw new ArgumentException("A tile URL must be absolute.", nameof(url));
            }

            UriBuilder builder = new UriBuilder(url) { Fragment = string.Empty };
            string query = url.Query.TrimStart('?').Trim('&');
            safeQueryWasStripped = url.Query.Length > 0 && query.Length == 0;
            builder.Query = query;
            return builder.Uri;
        }
    }
}
