/*
 * Data access for bpag rows. It updates the EK price and condition of one row by its full key, and
 * sets the distribution for every row of a position. It also reads two values: the next open
 * delivery date for an article variant, and the number of branches in an order. The update methods
 * check and store the ServerParameter before building their parameter list. The read methods pass
 * only the Mandant and their own keys, in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Dispo-Positionen (bpag); schreibt neues EK-Netto und Konditionszuordnung einer Position.
    /// Schluessel: Mandant, bestnr, lfd_nr, key_fili, pos_ref (kein bpag_key_bpag).
    /// </summary>
    public class BpagMapper : DatenMapper<Bpag>, IBpagMapper
    {
        /// <summary>
        /// All seven key parts are matched, so at most the one row of that branch and pos_ref
        /// changes.
        /// </summary>
        private const string _SqlAktualisiereEkKondition = @"
UPDATE dbo.bpag
   SET bpag_ek       = @EkNetto,
       bpag_key_akez = @KeyAkez
 WHERE bpag_mandant  = @Mandant
   AND bpag_bestnr   = @BestNr
   AND bpag_lfd_nr   = @LfdNr
   AND bpag_key_agru = @KeyAgru
   AND bpag_key_aaus = @KeyAaus
   AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref  = @PosRef";

        /// <summary>
        /// Only open orders (bkop_statuswe 0) with remaining quantity count, and a null incoming
        /// quantity is treated as 0. Example: menge 10 with eing_menge null gives 10 &gt; 0, so the
        /// row is included. Dates before today are skipped.
        /// </summary>
        private const string _SqlNaechsterLiefertermin = @"
SELECT MIN(bpar_liefzeit)
  FROM dbo.bpag WITH (NOLOCK)
  JOIN dbo.bkop WITH (NOLOCK) ON bkop_mandant = bpag_mandant AND bkop_bestnr = bpag_bestnr
  JOIN dbo.bpar WITH (NOLOCK) ON bpar_mandant = bpag_mandant AND bpar_bestnr = bpag_bestnr AND bpar_lfd_nr = bpag_lfd_nr
 WHERE bpag_mandant = @Mandant
   AND bpag_key_agru = @KeyAgru
   AND bpag_key_aaus = @KeyAaus
   AND bkop_statuswe = 0
   AND bpag_menge - COALESCE(bpag_eing_menge, 0) > 0
   AND bpar_liefzeit >= CURRENT_DATE";

        /// <summary>
        /// HAVING COUNT(*) &gt; 0 suppresses the single aggregate row when the order has no bpag
        /// rows. reader.Read() then returns false and the result is null. The smallest branch key
        /// is returned alongside the count.
        /// </summary>
        private const string _SqlAnzahlDerFilialen = @"
SELECT COUNT(DISTINCT bpag_key_fili) AS AnzahlDerFilialenImAuftrag,
       MIN(bpag_key_fili)            AS bpag_key_fili
  FROM dbo.bpag WITH (NOLOCK)
 WHERE bpag_mandant = @Mandant
   AND bpag_bestnr  = @BestNr
HAVING COUNT(*) > 0";

        private readonly DatenMapper<FilialenImAuftrag> _FilialenMapper = new DatenMapper<FilialenImAuftrag>();

        /// <summary>
        /// The filter stops at lfd_nr, so the distribution is changed for every branch and pos_ref
        /// of the position.
        /// </summary>
        private const string _SqlAendereVerteilung = @"
UPDATE dbo.bpag
   SET bpag_key_vert = @KeyVert
 WHERE bpag_mandant = @Mandant
   AND bpag_bestnr  = @BestNr
   AND bpag_lfd_nr  = @LfdNr";

        public BpagMapper()
        {
        }

        public BpagMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public DateTime? ErmittleNaechstenLieferterminFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // The byte keyAaus is widened to short for the parameter.
            var wert = DbZugriff.HoleSkalar(_SqlNaechsterLiefertermin, new Dictionary<string, object>
            {
                { "@Mandant", serverParameter.Mandant }, { "@KeyAgru", keyAgru }, { "@KeyAaus", (short)keyAaus }
            });
            return wert == null ? (DateTime?)null : Convert.ToDateTime(wert);
        }

        public FilialenImAuftrag ErmittleAnzahlDerFilialenImAuftrag(ServerParameter serverParameter, int bestellNr)
        {
            FilialenImAuftrag ergebnis = null;
            DbZugriff.LiesDaten(_SqlAnzahlDerFilialen, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@BestNr", bestellNr } },
                reader => ergebnis = reader.Read() ? _FilialenMapper.ErzeugeDatenObjektAus(reader) : null);
            return ergebnis;
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Bpag element)
        {
            return new IDataParameter[]
            {
                new NpgsqlParameter("@bpag_mandant", element.bpag_mandant),
                new NpgsqlParameter("@bpag_bestnr", element.bpag_bestnr),
                new NpgsqlParameter("@bpag_lfd_nr", element.bpag_lfd_nr),
                new NpgsqlParameter("@bpag_key_fili", element.bpag_key_fili),
                new NpgsqlParameter("@bpag_pos_ref", (short)element.bpag_pos_ref)
            };
        }

        public int AendereVerteilung(ServerParameter serverParameter, BpagParameter position, int keyVert)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyVert"] = keyVert;
            parameter["@BestNr"] = position.BestNr;
            // LfdNr is passed as short.
            parameter["@LfdNr"] = (short)position.LfdNr;
            return DbZugriff.FuehreBefehlAus(_SqlAendereVerteilung, parameter);
        }

        public int AktualisiereEkKondition(ServerParameter serverParameter, BuchungDispoEkKonditionen buchung, BuchungDispoEkKonditionenPosition position)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@EkNetto"] = position.EkNetto;
            // A KeyAkez of 0 is written as null, which removes the condition assignment rather
            // than storing key 0.
            parameter["@KeyAkez"] = position.KeyAkez == 0 ? (object)null : position.KeyAkez;
            parameter["@BestNr"] = buchung.BestNr;
            parameter["@LfdNr"] = buchung.LfdNr;
            parameter["@KeyAgru"] = buchung.KeyAgru;
            parameter["@KeyAaus"] = (short)buchung.KeyAaus;
            parameter["@KeyFili"] = position.KeyFili;
            parameter["@PosRef"] = (short)position.PosRef;
            return DbZugriff.FuehreBefehlAus(_SqlAktualisiereEkKondition, parameter);
        }
    }
}
