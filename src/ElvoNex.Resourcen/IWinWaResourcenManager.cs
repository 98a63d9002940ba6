/*
 * Lookup of message texts by key, plus switching the language used for texts.
 */
namespace ElvoNex.Resourcen
{
    public interface IWinWaResourcenManager
    {
        string this[string schluessel] { get; }
        void SetzeKulturAusSprache(string sprache);
    }
}
