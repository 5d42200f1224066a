// Stand-in for the game's backend (not the real server): raster map tiles. Prefix: /tiles — the game's settings
// point the tile base URL at http://127.0.0.1:5080/tiles. Any path under it that ends in {z}/{x}/{y} (with .png,
// .jpg, .webp or an @2x suffix; a query such as ?key= is ignored) is a Web-Mercator XYZ tile, e.g.
// /tiles/{style}/256/{z}/{x}/{y}.png or /tiles/{z}/{x}/{y}.png. The answer is a blank PNG (blue where the tile's
// centre lies in the stand-in's water, land-coloured elsewhere; 512 px when the path says 512 or @2x) with
// Cache-Control, ETag and Last-Modified; a matching If-None-Match / If-Modified-Since gets 304.
using System.Security.Cryptography;

namespace GameServer;

public static class TileRoutes
{
    public const string Prefix = "/tiles";

    public static void Map(WebApplication app, ServerState state)
    {
        var lastModified = DateTimeOffset.FromUnixTimeSeconds(state.StartedAt.ToUnixTimeSeconds());
        app.MapGet(Prefix + "/{**path}", (HttpContext ctx, string path) =>
        {
            var parts = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3) return Http.NotFound("No such tile.");
            var last = parts[^1];
            int cut = last.IndexOfAny(new[] { '.', '@' });
            bool retina = last.Contains("@2x");
            if (!int.TryParse(parts[^3], out var z) || !int.TryParse(parts[^2], out var x) || !int.TryParse(cut < 0 ? last : last[..cut], out var y)
                || z < 0 || z > 24 || x < 0 || y < 0 || x >= 1L << z || y >= 1L << z)
                return Http.NotFound("No such tile.");
            int size = retina || parts.Contains("512") ? 512 : 256;
            double n = Math.PI - 2 * Math.PI * (y + 0.5) / (1L << z);
            double lat = 180 / Math.PI * Math.Atan(Math.Sinh(n)), lon = (x + 0.5) / (1L << z) * 360 - 180;
            bool water = ServerState.IsWater(lat, lon);
            var png = water ? Png.Blank(size, 170, 211, 223, 255, $"{z}/{x}/{y}") : Png.Blank(size, 242, 239, 233, 255, $"{z}/{x}/{y}");
            var etag = "\"" + Convert.ToHexString(SHA256.HashData(png), 0, 12).ToLowerInvariant() + "\"";
            var h = ctx.Response.Headers;
            h.CacheControl = "public, max-age=86400";
            h.ETag = etag;
            h.LastModified = lastModified.ToString("R");
            var ifNoneMatch = ctx.Request.Headers.IfNoneMatch.ToString();
            var ifModifiedSince = ctx.Request.Headers.IfModifiedSince.ToString();
            bool notModified = ifNoneMatch.Length > 0
                ? ifNoneMatch.Split(',').Select(t => t.Trim()).Any(t => t == "*" || t == etag || t == "W/" + etag)
                : DateTimeOffset.TryParse(ifModifiedSince, out var since) && since >= lastModified;
            return notModified ? Results.StatusCode(304) : Results.Bytes(png, "image/png");
        });
    }
}
