/*
 * Runs status and supplier updates on invoice heads directly in the database. Each method returns
 * a new, empty FehlerObjekt, so errors are not reported through it. Each public method checks the
 * server parameters and stores them in _ServerParameter before the statement runs.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff.Artikelverwaltung
{
    public class IvokMapper : DatenMapper<Ivok>, IIvokMapper
    {
        /// <summary>
        /// Calls the database function with both arguments NULL; the parameter list passed along is
        /// not referenced by this text.
        /// </summary>
        private const string _SqlAktualisiereStatus = "SELECT dbo.INV_AktualisiereKopfstatus(NULL, NULL)";

        private const string _SqlAktualisiereStatusFuer = "UPDATE dbo.ivok SET ivok_status = @Status WHERE ivok_key_ivod = @KeyIvod AND ivok_key_ivok = @KeyIvok";

        // Der Lieferant einer Rechnung ohne Lieferant: aus dem Lieferantenstamm ueber seine ILN, sonst aus dem Artikelstamm ihrer Positionen.
        private const string _SqlLieferantAusLieferantenstamm = @"
UPDATE dbo.ivok ivok
   SET ivok_key_lief = lief.lief_key_lief
  FROM dbo.lief lief
 WHERE lief.lief_mandant = @Mandant AND lief.lief_ilnummer = ivok.ivok_iln_lief AND COALESCE(ivok.ivok_key_lief, 0) = 0";

        /// <summary>
        /// Only heads with a null or 0 supplier are touched. Among the articles of their positions
        /// the smallest supplier key wins, and a head without matching positions is set to NULL.
        /// Running the supplier-master statement first leaves this one only the heads that
        /// statement could not fill.
        /// </summary>
        private const string _SqlLieferantAusArtikelstamm = @"
UPDATE dbo.ivok ivok
   SET ivok_key_lief = (SELECT MIN(agru.agru_key_lief)
                          FROM dbo.ivop ivop
                          JOIN dbo.agru agru ON agru.agru_mandant = @Mandant AND agru.agru_key_agru = ivop.ivop_key_agru
                         WHERE ivop.ivop_key_ivod = ivok.ivok_key_ivod AND ivop.ivop_key_ivok = ivok.ivok_key_ivok)
 WHERE COALESCE(ivok.ivok_key_lief, 0) = 0";

        public FehlerObjekt AktualisiereStatus(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(_SqlAktualisiereStatus, _ErstelleParameterliste());
            return new FehlerObjekt();
        }
    
        public FehlerObjekt AktualisiereStatusFuer(ServerParameter serverParameter, int keyIvod, short keyIvok, byte status)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // The status byte is widened to short to match ivok_status.
            DbZugriff.FuehreBefehlAus(_SqlAktualisiereStatusFuer, new Dictionary<string, object> { { "@Status", (short)status }, { "@KeyIvod", keyIvod }, { "@KeyIvok", keyIvok } });
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereLieferantendatenAusLieferantenstamm(ServerParameter serverParameter)
        {
            return _FuehreAus(serverParameter, _SqlLieferantAusLieferantenstamm);
        }

        public FehlerObjekt AktualisiereLieferantendatenAusArtikelstamm(ServerParameter serverParameter)
        {
            return _FuehreAus(serverParameter, _SqlLieferantAusArtikelstamm);
        }

        private FehlerObjekt _FuehreAus(ServerParameter serverParameter, string sql)
        {
            _PruefeServerParameter(serverParameter);
            // The supplier statements use @Mandant, which the parameter list built from
            // _ServerParameter has to supply, hence the assignment before the call.
            _ServerParameter = serverParameter;
            DbZugriff.FuehreBefehlAus(sql, _ErstelleParameterliste());
            return new FehlerObjekt();
        }
    }
}
