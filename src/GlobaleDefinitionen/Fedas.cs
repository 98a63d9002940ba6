using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine FEDAS-Produktgruppe (Tabelle fedas): die sechsstellige Nummer FEDAS aus Kategorie (1), Erlebnis (2),
    /// Hauptprodukt (2) und Untergruppe (1), mit Wert und Bezeichnung jeder Stufe.
    /// </summary>
    [DataContract]
    public class Fedas : AbbildungBasis
    {
        [DataMember] public string FEDAS { get; set; }
        [DataMember] public string FkatWert { get; set; }
        [DataMember] public string FkatBezeichnung { get; set; }
        [DataMember] public string FerlWert { get; set; }
        [DataMember] public string FerlBezeichnung { get; set; }
        [DataMember] public string FhptWert { get; set; }
        [DataMember] public string FhptBezeichnung { get; set; }
        [DataMember] public string FuntWert { get; set; }
        [DataMember] public string FuntBezeichnung { get; set; }
        [DataMember] public string FtextBezeichnung { get; set; }

        public override string Key
        {
            get { return FEDAS; }
        }

        public override string Bezeichnung
        {
            get { return FtextBezeichnung; }
        }
    }
}
