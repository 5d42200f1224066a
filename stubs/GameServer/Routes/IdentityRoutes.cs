// Stand-in for the game's backend (not the real server): /api/identity/* — register, password login, refresh with
// token rotation, logout, provision, verify-email and forgot/reset-password (codes are printed on the console as if
// mailed), me.
using System.Text.RegularExpressions;

namespace GameServer;

public static class IdentityRoutes
{
    static readonly Regex UsernameShape = new("^[A-Za-z0-9_-]{3,24}$");

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapPost("/api/identity/register", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            string email = b.Str("email").Trim(), username = b.Str("username").Trim(), password = b.Str("password");
            if (!UsernameShape.IsMatch(username))
                return Http.Bad("invalid_username", "Usernames are 3 to 24 letters, digits, '_' or '-'.");
            if (!email.Contains('@')) return Http.Bad("invalid_email", "Enter a valid email address.");
            if (password.Length < 6) return Http.Bad("weak_password", "Passwords need at least 6 characters.");
            Account a;
            lock (state.Gate)
            {
                if (state.FindByUsername(username) != null) return Http.Problem(409, "username_taken", "That username is taken.");
                if (state.FindByLogin(email) != null) return Http.Problem(409, "email_taken", "An account already uses that email.");
                a = state.CreateAccount(email, username, password, b.Str("gender"));
            }
            Mailed(email, $"Welcome, {username}! Your verification code is {a.VerifyCode}.");
            var t = state.IssueTokens(a);
            return Results.Json(new { accountId = a.Id, username = a.Username, accessToken = t.Access, expiresAt = Http.Iso(t.Expires), refreshToken = t.Refresh });
        });

        app.MapPost("/api/identity/login/password", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            var a = state.FindByLogin(b.Str("usernameOrEmail").Trim());
            if (a == null || a.Password != b.Str("password")) return Http.Problem(401, "invalid_credentials", "Wrong username or password.");
            if (a.IsBanned(DateTimeOffset.UtcNow)) return Banned(a);
            return Tokens(state.IssueTokens(a));
        });

        app.MapPost("/api/identity/refresh", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            var t = state.Rotate(b.Str("refreshToken"));
            return t == null ? Http.Problem(401, "invalid_refresh_token", "Your session has expired. Please sign in again.") : Tokens(t.Value);
        });

        app.MapPost("/api/identity/logout", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            state.RevokeRefresh(b.Str("refreshToken"));
            return Results.NoContent();
        });

        app.MapPost("/api/identity/provision", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            state.Provision(a);
            return Results.NoContent();
        });

        app.MapPost("/api/identity/verify-email", async (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            var b = await Http.Body(ctx);
            lock (state.Gate)
            {
                if (a.EmailVerified) return Results.NoContent();
                if (a.VerifyCode != b.Str("code").Trim()) return Http.Bad("invalid_code", "That code is not right. Check the email we sent you.");
                a.EmailVerified = true;
                a.VerifyCode = null;
            }
            return Results.NoContent();
        });

        app.MapPost("/api/identity/forgot-password", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            var a = state.FindByLogin(b.Str("email").Trim());
            // The answer is the same whether or not the address is known.
            if (a != null)
            {
                lock (state.Gate) a.ResetCode = ServerState.NewCode();
                Mailed(a.Email, $"Your password reset code is {a.ResetCode}.");
            }
            return Results.NoContent();
        });

        app.MapPost("/api/identity/reset-password", async (HttpContext ctx) =>
        {
            var b = await Http.Body(ctx);
            var a = state.FindByLogin(b.Str("email").Trim());
            var password = b.Str("newPassword");
            lock (state.Gate)
            {
                if (a == null || a.ResetCode == null || a.ResetCode != b.Str("code").Trim())
                    return Http.Bad("invalid_code", "That reset code is not right or has been used.");
                if (password.Length < 6) return Http.Bad("weak_password", "Passwords need at least 6 characters.");
                a.Password = password;
                a.ResetCode = null;
                // A reset signs every session of the account out.
                foreach (var k in state.RefreshTokens.Where(p => p.Value == a.Id).Select(p => p.Key).ToList()) state.RefreshTokens.Remove(k);
            }
            return Results.NoContent();
        });

        app.MapGet("/api/identity/me", (HttpContext ctx) =>
        {
            var a = Http.Caller(ctx, state);
            if (a == null) return Http.Unauthorized();
            return Results.Json(new
            {
                accountId = a.Id, username = a.Username, email = a.Email, role = a.Role, isRegistered = true,
                emailVerified = a.EmailVerified, createdAt = Http.Iso(a.CreatedAt)
            });
        });
    }

    static IResult Tokens((string Access, string Refresh, DateTimeOffset Expires) t) =>
        Results.Json(new { accessToken = t.Access, expiresAt = Http.Iso(t.Expires), refreshToken = t.Refresh });

    public static IResult Banned(Account a) =>
        Http.Problem(403, "banned", $"This account is banned until {Http.Iso(a.BanUntil.Value)}: {a.BanReason}");

    // Stands in for the mail the real service would send.
    public static void Mailed(string to, string text) => Console.WriteLine($"[mail to {to}] {text}");
}
