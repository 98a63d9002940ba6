/*
 * Holds one shared resource manager for callers that do not create their own.
 */
namespace ElvoNex.Resourcen
{
    public static class StaticsResourcen
    {
        public static readonly IWinWaResourcenManager Resourcen = new WinWaResourcenManager();
    }
}
