// Stand-in for the game's backend (not the real server): builds the whole server (REST API, content art, map
// tiles, realtime gateway) on 127.0.0.1, in memory. `dotnet run --project stubs/GameServer -- [--urls URL]
// [--staff NAME]... [--min-client-version V] [--access-token-seconds N]`. Tests call GameServerHost.Build(args).
// Operator lines on its console (standard input): `deploy` (a content deploy), `busy N` (shed the next N requests).
using Microsoft.Extensions.DependencyInjection;

namespace GameServer;

public static class GameServerHost
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static WebApplication Build(string[] args)
    {
        var options = ParseOptions(args);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args });
        if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var state = new ServerState(options);
        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton(state);
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            // 426 below the minimum client version; only GameApiClient requests carry the header.
            var version = ctx.Request.Headers["X-Client-Version"].ToString();
            if (version.Length > 0 && options.MinClientVersion.Length > 0 && CompareVersions(version, options.MinClientVersion) < 0)
            {
                await Http.Problem(426, "update_required",
                    $"This version ({version}) is too old for the realm. Update the game to {options.MinClientVersion} or newer.").ExecuteAsync(ctx);
                return;
            }
            if (version.Length > 0 && options.ShedNext > 0 && Interlocked.Decrement(ref options.ShedNext) >= 0)
            {
                ctx.Response.Headers.RetryAfter = "1";
                await Http.Problem(429, "busy", "The realm is busy.").ExecuteAsync(ctx);
                return;
            }
            await next();
        });
        app.UseWebSockets();
        IdentityRoutes.Map(app, state);
        PlayerRoutes.Map(app, state);
        SocialRoutes.Map(app, state);
        ContentRoutes.Map(app, state);
        ModerationRoutes.Map(app, state);
        TileRoutes.Map(app, state);
        GatewayEndpoints.Map(app, state);
        return app;
    }

    public static ServerOptions ParseOptions(string[] args)
    {
        var o = new ServerOptions();
        for (int i = 0; i + 1 < args.Length; i++)
        {
            var value = args[i + 1];
            switch (args[i])
            {
                case "--staff":
                    foreach (var name in value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) o.Staff.Add(name);
                    break;
                case "--min-client-version": o.MinClientVersion = value; break;
                case "--access-token-seconds": o.AccessTokenSeconds = int.Parse(value); break;
            }
        }
        return o;
    }

    // One operator line: "deploy" raises the content version by one (a running game's poll fetches the catalog again);
    // "busy N" answers the next N game-client requests 429 with Retry-After 1. Returns what to print.
    public static string Operate(string line, ServerOptions options)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0] == "deploy") return $"content deployed: v{Interlocked.Increment(ref Catalog.Version)}";
        if (words.Length == 2 && words[0] == "busy" && int.TryParse(words[1], out int n) && n >= 0)
        {
            options.ShedNext = n;
            return $"the next {n} game-client requests are answered 429";
        }
        return words.Length == 0 ? "" : "operator lines: deploy, busy <N>";
    }

    // Dotted numeric compare ("0.9.1" < "0.10"); a non-numeric part compares as 0.
    public static int CompareVersions(string a, string b)
    {
        var x = a.Split('.', '-', '+');
        var y = b.Split('.', '-', '+');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            long p = i < x.Length && long.TryParse(x[i], out var u) ? u : 0;
            long q = i < y.Length && long.TryParse(y[i], out var v) ? v : 0;
            if (p != q) return p.CompareTo(q);
        }
        return 0;
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        var app = GameServerHost.Build(args);
        var options = app.Services.GetRequiredService<ServerOptions>();
        Console.WriteLine($"Game server stand-in (not the real server). Staff: {(options.Staff.Count == 0 ? "none" : string.Join(", ", options.Staff))}; " +
            $"minimum client version: {(options.MinClientVersion.Length == 0 ? "none" : options.MinClientVersion)}");
        // With standard input closed the reader ends at once and the server runs on.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                if (GameServerHost.Operate(line, options) is { Length: > 0 } said) Console.WriteLine(said);
        }) { IsBackground = true }.Start();
        app.Run();
    }
}
