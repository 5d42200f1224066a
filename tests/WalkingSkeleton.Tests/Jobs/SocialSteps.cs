/*
 * Lets a test act as a second player by calling the game server's REST endpoints directly.
 * OtherPlayer registers and provisions an account through Rest, which sends JSON with an optional
 * bearer token and turns any failed status into a test failure.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Another player acting through the REST API, as their own client would.</summary>
    public static class SocialSteps
    {
        /// <summary>
        /// One client is shared by every call, so connections are pooled instead of a new client
        /// being made per request.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>Signs up and provisions another player; returns their access token.</summary>
        public static string OtherPlayer(this Game game, string username)
        {
            // Registration answers with a JSON body whose accessToken authorizes the provision
            // call that follows.
            string token = JsonDocument.Parse(game.Rest(null, "POST", "/api/identity/register",
                new { email = username + "@example.com", username, password = "secret1" })).RootElement.GetProperty("accessToken").GetString();
            game.Rest(token, "POST", "/api/identity/provision", new { });
            return token;
        }

        public static string Rest(this Game game, string token, string method, string path, object body = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), game.Url + path);
            if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body != null) request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            var response = Http.Send(request);
            string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // A failed status throws with the method, path, status code and response body, so the
            // test reports the server's own reason.
            return response.IsSuccessStatusCode ? text : throw new Xunit.Sdk.XunitException($"{method} {path}: {(int)response.StatusCode} {text}");
        }
    }
}
