using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Kopf eines neuen Reports, bis der Aktionskopf (Pmak) geladen ist.</summary>
    [DataContract]
    public class PmaArtikellisteReportKopf : Pmak
    {
    }
}
