using System.Collections.Generic;
using System.Runtime.Serialization;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;

namespace GlobaleDefinitionen
{
    /// <summary>Die in der MAS-Merkmalsbearbeitung geaenderten Artikel: die Zeilen, die geaenderten Felder und wie die Aenderung gebucht wird.</summary>
    [DataContract]
    public class MasDaten
    {
        [DataMember] public IList<MasArtikelUebersicht> MasArtikelUebersichtListe { get; set; }
        [DataMember] public IList<string> Feldnamen { get; set; }
        [DataMember] public AenderungsInfo Info { get; set; }
        [DataMember] public string SpaltenDefinition { get; set; }
    }

    /// <summary>Das Ergebnis der Merkmalaenderung eines Artikels: die neue Artikelnummer oder die Fehler.</summary>
    [DataContract]
    public class MasMerkmalAenderungErgebnis
    {
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public string Artikelnummer { get; set; }
        [DataMember] public FehlerObjekt Fehler { get; set; }
        [DataMember] public string FehlerMeldung { get; set; }
    }
}
