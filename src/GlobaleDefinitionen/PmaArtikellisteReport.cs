using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Die Daten des Reports Aktions-Auszeichnungsliste: Kopf der Aktion, Positionen (auch nach Filiale und nach Artikel
    /// gruppiert), Summen, Firma, Benutzer und der Pfad des Unterberichts.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PmaArtikellisteReportKopf))]
    public class PmaArtikellisteReport
    {
        [DataMember] public Pmak Kopf { get; set; }
        [DataMember] public IList<PmaArtikellisteReportPosition> Positionen { get; set; }
        [DataMember] public List<PmaArtikellisteReportPosition> PositionenGruppiert { get; set; }
        [DataMember] public IList<PmaArtikellisteReportPosition> PositionenNachArtikelGruppiert { get; set; }
        [DataMember] public string Sprache { get; set; }
        [DataMember] public string Firma { get; set; }
        [DataMember] public string Benutzer { get; set; }
        [DataMember] public string SubReport { get; set; }
        [DataMember] public string AktionUeberschrift { get; set; }
        [DataMember] public decimal SummeDerAltenPreisen { get; set; }
        [DataMember] public decimal SummeDerNeuenPreisen { get; set; }
        [DataMember] public int SummeDerMengen { get; set; }
        [DataMember] public decimal SummeDerPreisenSenkung { get; set; }
        [DataMember] public int AnzahlArtikel { get; set; }
    }
}
