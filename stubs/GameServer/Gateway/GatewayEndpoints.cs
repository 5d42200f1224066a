// Stand-in for the game's backend (not the real server): placeholder for the realtime WebSocket gateway (/ws), replaced by the gateway work.
namespace GameServer;

public static class GatewayEndpoints
{
    public static void Map(WebApplication app, ServerState state) { }
}
