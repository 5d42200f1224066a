// Stand-in for the game's backend (not the real server): shared helpers of the REST routes — bearer auth,
// tolerant JSON bodies (JsonUtility writes every public field, camelCase) and problem+json errors.
using System.Text.Json;

namespace GameServer;

public static class Http
{
    public static readonly DateTimeOffset Epoch = DateTimeOffset.UnixEpoch;

    public static string Iso(DateTimeOffset t) => t.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");

    // The player sentence goes in both title and detail; code carries the marker the client looks for in the body.
    public static IResult Problem(int status, string code, string sentence) =>
        Results.Json(new { type = "urn:problem:" + code, title = sentence, status, detail = sentence, code },
            contentType: "application/problem+json", statusCode: status);

    public static IResult Unauthorized() => Problem(401, "unauthorized", "Your session has expired. Please sign in again.");
    public static IResult NotFound(string sentence) => Problem(404, "not_found", sentence);
    public static IResult Bad(string code, string sentence) => Problem(400, code, sentence);

    // The account behind the bearer token, or null (the route then answers 401).
    public static Account Caller(HttpContext ctx, ServerState state)
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
        var a = state.AccountForAccessToken(header.Substring(7).Trim());
        if (a != null) lock (state.Gate) a.LastActiveAt = DateTimeOffset.UtcNow;
        return a;
    }

    public static async Task<JsonElement> Body(HttpContext ctx)
    {
        try
        {
            using var doc = await JsonDocument.ParseAsync(ctx.Request.Body);
            return doc.RootElement.ValueKind == JsonValueKind.Object ? doc.RootElement.Clone() : default;
        }
        catch (JsonException) { return default; }
    }

    static bool Has(JsonElement e, string name, out JsonElement v)
    {
        v = default;
        return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v);
    }

    public static string Str(this JsonElement e, string name) =>
        Has(e, name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";

    public static double Num(this JsonElement e, string name) =>
        Has(e, name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0;

    public static long Long(this JsonElement e, string name) =>
        Has(e, name, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt64(out var l) ? l : (long)e.Num(name);

    public static bool Bool(this JsonElement e, string name) =>
        Has(e, name, out var v) && v.ValueKind == JsonValueKind.True;

    public static long[] Longs(this JsonElement e, string name) =>
        Has(e, name, out var v) && v.ValueKind == JsonValueKind.Array
            ? v.EnumerateArray().Where(x => x.ValueKind == JsonValueKind.Number).Select(x => x.GetInt64()).ToArray()
            : Array.Empty<long>();

    // Idempotency: the answer stored for (account, route, key) if the key was seen, else null; an empty key is never stored.
    public static T Replay<T>(ServerState state, Account a, string route, string key) where T : class
    {
        if (string.IsNullOrEmpty(key)) return null;
        lock (state.Gate) return state.Replays.TryGetValue(a.Id + "/" + route + "/" + key, out var v) ? v as T : null;
    }

    public static void Remember(ServerState state, Account a, string route, string key, object answer)
    {
        if (string.IsNullOrEmpty(key)) return;
        lock (state.Gate) state.Replays[a.Id + "/" + route + "/" + key] = answer;
    }
}
