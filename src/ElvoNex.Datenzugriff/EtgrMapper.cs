using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle etgr (Zeile je Mandant, Kategorie, Etikettbezeichnung und laufender Nummer): die Groessen der Etiketten.</summary>
    public class EtgrMapper : FachschluesselDatenMapper<Etgr>, IEtgrMapper
    {
        public EtgrMapper() : base(true, "etgr_mandant", "etgr_kategorie", "etgr_bez", "etgr_lfdnr")
        {
        }

        /// <summary>Hat der Mandant schon ein Etikett dieser Bezeichnung in der Kategorie?</summary>
        public bool PruefeObEtgrEintragExistiert(ServerParameter serverParameter, string kategorie, string etikettBezeichnung)
        {
            _PruefeServerParameter(serverParameter);
            var anzahl = DbZugriff.HoleSkalar(
                "SELECT COUNT(*) FROM dbo.etgr WHERE etgr_mandant = @Mandant AND etgr_kategorie = @Kategorie AND etgr_bez = @Bezeichnung",
                new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant },
                    { "@Kategorie", kategorie ?? string.Empty },
                    { "@Bezeichnung", etikettBezeichnung ?? string.Empty }
                });
            return Convert.ToInt64(anzahl) > 0;
        }
    }
}
