/*
 * Writes change-log rows into vlog when a distribution key is replaced. Each row holds the old key
 * read from the order or goods-receipt position, the new key passed in, the editor and the current
 * timestamp. Both methods use INSERT ... SELECT on the live positions. They must therefore run
 * before the positions get the new key; otherwise old and new key are logged as the same value.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Das Protokoll der Verteilungsaenderungen (vlog): je Dispo-Position (bpag nach bestnr, lfd_nr) bzw. Wareneingangsposition (wpag)
    /// eine Zeile mit dem bisherigen und dem neuen Verteilschluessel.
    /// </summary>
    public class VlogMapper : DatenMapper<Vlog>, IVlogMapper
    {
        /// <summary>
        /// DISTINCT gives one log row per order number and line number even when several bpag rows
        /// share them, as long as those rows have the same old key.
        /// </summary>
        private const string _SqlProtokolliereDispo = @"
INSERT INTO dbo.vlog (vlog_mandant, vlog_bestnr, vlog_lfd_nr, vlog_key_vert_alt, vlog_key_vert_neu, vlog_editor, vlog_editdat)
SELECT DISTINCT bpag_mandant, bpag_bestnr, bpag_lfd_nr, bpag_key_vert, @KeyVert, @Editor, CURRENT_TIMESTAMP
  FROM dbo.bpag WITH (NOLOCK)
 WHERE bpag_mandant = @Mandant
   AND bpag_bestnr  = @BestNr
   AND bpag_lfd_nr  = @LfdNr";

        private const string _SqlProtokolliereWareneingang = @"
INSERT INTO dbo.vlog (vlog_mandant, vlog_key_wpag, vlog_key_vert_alt, vlog_key_vert_neu, vlog_editor, vlog_editdat)
SELECT wpag_mandant, wpag_key_wpag, wpag_key_vert, @KeyVert, @Editor, CURRENT_TIMESTAMP
  FROM dbo.wpag WITH (NOLOCK)
 WHERE wpag_mandant = @Mandant
   AND wpag_key_wpag IN (<<Schluessel>>)";

        public VlogMapper()
        {
        }

        public VlogMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public FehlerObjekt ProtokolliereFuerDispo(ServerParameter serverParameter, IList<BpagParameter> bestellpositionsListe, int keyVert)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            // One INSERT per position. A position without matching bpag rows logs nothing.
            foreach (var position in bestellpositionsListe)
            {
                var parameter = _ErstelleParameterliste();
                parameter["@KeyVert"] = keyVert;
                parameter["@Editor"] = serverParameter.Editor;
                parameter["@BestNr"] = position.BestNr;
                parameter["@LfdNr"] = (short)position.LfdNr;
                DbZugriff.FuehreBefehlAus(_SqlProtokolliereDispo, parameter);
            }
            return new FehlerObjekt();
        }

        public FehlerObjekt ProtokolliereFuerWareneingang(ServerParameter serverParameter, IList<int> wareneingangspositionsListe, int keyVert)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyVert"] = keyVert;
            parameter["@Editor"] = serverParameter.Editor;
            // All keys go into one INSERT through WpagMapper._MitSchluesseln. An empty list
            // becomes IN (NULL), so nothing is logged.
            DbZugriff.FuehreBefehlAus(WpagMapper._MitSchluesseln(_SqlProtokolliereWareneingang, wareneingangspositionsListe, parameter), parameter);
            return new FehlerObjekt();
        }
    }
}
