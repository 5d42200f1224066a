// Stand-in for the game's backend (not the real server): routes being written.
namespace GameServer;

public static class IdentityRoutes
{
    public static void Map(WebApplication app, ServerState state) { }
}
