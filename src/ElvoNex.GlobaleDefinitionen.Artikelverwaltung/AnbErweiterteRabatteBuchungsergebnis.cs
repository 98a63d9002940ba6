using System.Collections.Generic;
using System.Runtime.Serialization;
using ElvoNex.WinWa.Artikelverwaltung;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Das Ergebnis der uebernommenen Einkaufskonditionen: der Fehler, die neuen Konditionen und die neu geladenen ANB-Positionen.</summary>
    [DataContract]
    public class AnbErweiterteRabatteBuchungsergebnis
    {
        /// <summary>
        /// There is no constructor, so all three stay null until the caller sets them.
        /// </summary>
        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public IList<Akek> AkekListe { get; set; }
        [DataMember] public AnbPositionsListen AnbPositionsListen { get; set; }
    }
}
