using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die importierten Standardbridge-Dateien (dbo.brik); eine neue Datei bekommt den naechsten Schluessel aus dbo.schl,
    /// ein gelesener Eintrag wird auch unveraendert geschrieben.</summary>
    public class BrikMapper : DatenMapper<Brik>, IBrikMapper
    {
        private const string _SqlLetzteDatei = "SELECT * FROM dbo.brik WHERE brik_mandant = @Mandant ORDER BY brik_key_brik DESC LIMIT 1";

        public override FehlerObjekt Speichere(ServerParameter serverParameter, Brik element)
        {
            if (element != null && element.Status == ElementStatus.Neu && element.brik_key_brik == 0)
            {
                element.brik_key_brik = new SchluesselGeneratorBasis(DbZugriff).HoleSchluesselFuer(serverParameter, "brik");
            }
            if (element != null && element.Status == ElementStatus.Unveraendert)
            {
                // AutoBridgeImplementation setzt den Importstatus am gelesenen Eintrag und speichert ihn: er wird immer geschrieben.
                element.Status = ElementStatus.Geaendert;
            }
            return base.Speichere(serverParameter, element);
        }

        public Brik HoleLetzteImportierteDatei(ServerParameter serverParameter)
        {
            return _HoleAlleFuerFilter(serverParameter, new System.Collections.Generic.List<Filterkriterium>(), _SqlLetzteDatei).FirstOrDefault();
        }
    }
}
