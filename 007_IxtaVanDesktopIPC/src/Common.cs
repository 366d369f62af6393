/*
 * The marker and loopback port that sender and listener must both use.
 */
namespace IxtaVan.Desktop.IPC;

public static class Common
{
    public const string EndToken = "EndToken46DEAC1BCFC71FBB5123112A91BAF1B6";
    public const int LoopbackPort = 12479;
}
