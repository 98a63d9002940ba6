/*
 * Data contract that carries four separate ObservableCollection lists of AnbPosition, one per
 * search kind, each serialised as its own data member. No constructor fills them, so a list that
 * was never set stays null.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.WinWa.Artikelverwaltung
{
    /// <summary>Die nach einer Aenderung neu geladenen ANB-Positionen, nach ihrer Suchart getrennt.</summary>
    [DataContract]
    public class AnbPositionsListen
    {
        [DataMember] public ObservableCollection<AnbPosition> PositionenMitAuftrag { get; set; }
        [DataMember] public ObservableCollection<AnbPosition> PositionenOhneAuftrag { get; set; }
        [DataMember] public ObservableCollection<AnbPosition> PositionenFuerDesAdv { get; set; }
        [DataMember] public ObservableCollection<AnbPosition> PositionenFuerNeuenArtikel { get; set; }
    }
}
