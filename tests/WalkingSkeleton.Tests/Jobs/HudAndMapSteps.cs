using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using Google.Protobuf;
using GameServer;
using Rallavik.Contracts.Protobuf.World.V1;
using UnityEngine;
using WalkingSkeleton.Map;

namespace WalkingSkeleton.Tests.Jobs
{
    /// <summary>Steps for the HUD and map jobs: what lies in the scene, a second player's socket.</summary>
    public static class HudAndMapSteps
    {
        static readonly FieldInfo LiveObjects = typeof(GameObject).GetField("Live", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>The live scene objects with that name.</summary>
        public static GameObject[] Objects(this Game game, string name) =>
            ((List<GameObject>)LiveObjects.GetValue(null)).ToArray().Where(o => o && o.activeInHierarchy && o.name == name).ToArray();

        /// <summary>The colour a texture holds at a texel (what the stand-in stores from SetPixels32).</summary>
        public static Color32 Pixel(Texture2D texture, int x, int y) =>
            ((Color32[])typeof(Texture2D).GetField("pixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(texture))[y * texture.width + x];

        /// <summary>Where the map draws a coordinate.</summary>
        public static Vector3 World(this Game game, double lat, double lon) => game.Player.Map.GeoToWorldPosition(new GeoCoordinate(lat, lon));

        /// <summary>Is some object of that name drawn within about 5 m of the coordinate?</summary>
        public static bool DrawnAt(this Game game, string name, double lat, double lon) =>
            game.Objects(name).Any(o => Vector3.Distance(o.transform.position, game.World(lat, lon)) < 0.09f);


        /// <summary>A second player enters the world through the gateway with a fresh ticket; dispose to leave.</summary>
        public static ClientWebSocket Join(this Game game, Account account)
        {
            var (ticket, _) = game.State.IssueTicket(account, "n1");
            var socket = new ClientWebSocket();
            socket.ConnectAsync(new Uri(game.Url.Replace("http://", "ws://") + "/ws"), CancellationToken.None).Wait();
            var hello = new ClientFrame { Hello = new ClientHello { Ticket = ticket, Nonce = "n1" } };
            socket.SendAsync(hello.ToByteArray(), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
            return socket;
        }
    }
}
