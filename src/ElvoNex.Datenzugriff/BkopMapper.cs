/*
 * Data access for order headers (bkop). It covers key lookups (the latest supplier for an article,
 * the next order number), a prefix search over order references, and bulk updates of status and
 * season for a list of order numbers. Most methods check and store the ServerParameter before
 * building the parameter list. HoleNaechsteBestellnummer and HoleAuftragsnummernDieBeginnenMit
 * build their dictionaries directly instead. The save and delete overrides adapt the inherited
 * persistence to the key and column types given in the summary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Bestellkoepfe (bkop): Schluessel bkop_mandant + bkop_bestnr (kein bkop_key_bkop). bkop_filialauftrag und bkop_vorl_auftrag
    /// sind smallint (SQL Server bit), damit "= 1" in Filtern laeuft; bool-Werte werden als 0/1 geschrieben.
    /// </summary>
    public class BkopMapper : DatenMapper<Bkop>, IBkopMapper
    {
        private const string _SqlKeyLiefDerLetztenBestellung = @"
SELECT bkop.bkop_key_lief
  FROM dbo.bkop bkop WITH (NOLOCK)
 WHERE bkop.bkop_mandant = @Mandant
   AND EXISTS (SELECT 1
                 FROM dbo.bpag bpag WITH (NOLOCK)
                WHERE bpag.bpag_mandant  = bkop.bkop_mandant
                  AND bpag.bpag_bestnr   = bkop.bkop_bestnr
                  AND bpag.bpag_key_agru = @KeyAgru)
 ORDER BY bkop.bkop_bestnr DESC
 LIMIT 1";

        /// <summary>
        /// With no orders for the Mandant, COALESCE gives 0, so the first number is 1. With a
        /// highest number of 41, the result is 42.
        /// </summary>
        private const string _SqlNaechsteBestellnummer = @"
SELECT COALESCE(MAX(bkop_bestnr), 0) + 1 FROM dbo.bkop WHERE bkop_mandant = @Mandant";

        /// <summary>
        /// The match ignores case by upper-casing both sides. The prefix arrives escaped by
        /// _Maskiere, and '%' is appended in SQL.
        /// </summary>
        private const string _SqlAuftragsnummern = @"
SELECT bkop_auftragsnr
  FROM dbo.bkop WITH (NOLOCK)
 WHERE bkop_mandant = @Mandant
   AND UPPER(bkop_auftragsnr) LIKE UPPER(@Anfang) || '%'
 ORDER BY bkop_auftragsnr DESC";

        /// <summary>
        /// Every listed order is marked ordered (statusbest 1), with the current timestamp as print
        /// date.
        /// </summary>
        private const string _SqlSetzeAufBestellt = @"
UPDATE dbo.bkop
   SET bkop_statusbest = 1,
       bkop_druckdat   = CURRENT_TIMESTAMP
 WHERE bkop_mandant = @Mandant
   AND bkop_bestnr = ANY(@BestNr)";

        private const string _SqlAktualisiereSaison = @"
UPDATE dbo.bkop
   SET bkop_key_saison = @Saison
 WHERE bkop_mandant = @Mandant
   AND bkop_bestnr = ANY(@BestNr)";

        public BkopMapper()
        {
        }

        public BkopMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter serverParameter, int keyAgru)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@KeyAgru"] = keyAgru;
            var wert = DbZugriff.HoleSkalar(_SqlKeyLiefDerLetztenBestellung, parameter);
            // No matching order means no row, which is returned as null instead of 0.
            return wert == null ? (int?)null : Convert.ToInt32(wert);
        }
    

        public int SetzeStatusAufBestelltUndDruckDatum(ServerParameter serverParameter, List<int> bestellNummern)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@BestNr"] = bestellNummern.ToArray();
            // Returns the FuehreBefehlAus result for the bulk update.
            return DbZugriff.FuehreBefehlAus(_SqlSetzeAufBestellt, parameter);
        }

        public int AktualisiereAuftragsSaison(ServerParameter serverParameter, int saison, IList<int> bestellNummern)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            // The season is passed as short, so the parameter is sent as a 16-bit value.
            parameter["@Saison"] = (short)saison;
            parameter["@BestNr"] = bestellNummern.ToArray();
            return DbZugriff.FuehreBefehlAus(_SqlAktualisiereSaison, parameter);
        }

        public int HoleNaechsteBestellnummer(ServerParameter serverParameter)
        {
            // Convert.ToInt32 turns the scalar into an int.
            return Convert.ToInt32(DbZugriff.HoleSkalar(_SqlNaechsteBestellnummer, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }

        public IList<string> HoleAuftragsnummernDieBeginnenMit(ServerParameter serverParameter, string anfang)
        {
            var nummern = new List<string>();
            DbZugriff.LiesDaten(_SqlAuftragsnummern,
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@Anfang", _Maskiere(anfang) } },
                reader =>
                {
                    while (reader.Read())
                    {
                        // Null references become empty strings, and trailing blanks are trimmed
                        // off each value.
                        nummern.Add(reader.IsDBNull(0) ? string.Empty : reader.GetString(0).TrimEnd());
                    }
                });
            return nummern;
        }

        protected override void _PruefeSchluesselFelder(Bkop element)
        {
            // 0 counts as unset, because the order number is part of the key.
            if (element.bkop_bestnr == 0)
            {
                throw new ArgumentException("Die Bestellnummer bkop_bestnr ist nicht gesetzt.");
            }
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerSpeicherung(Bkop element)
        {
            // Example: a bool parameter with value true is replaced by a new parameter of the same
            // name with value 1. Non-bool parameters pass through unchanged.
            return base._ErstelleParameterListeFuerSpeicherung(element)
                .Select(x => x.Value is bool wert ? new NpgsqlParameter(x.ParameterName, (short)(wert ? 1 : 0)) : x)
                .ToArray();
        }

        protected override IDataParameter[] _ErstelleParameterListeFuerLoeschung(Bkop element)
        {
            // Deletion uses only the two key columns.
            return new IDataParameter[]
            {
                new NpgsqlParameter("@bkop_mandant", element.bkop_mandant),
                new NpgsqlParameter("@bkop_bestnr", element.bkop_bestnr)
            };
        }

        /// <summary>LIKE-Zeichen im Anfang gelten woertlich.</summary>
        private static string _Maskiere(string text)
        {
            // Backslashes are doubled first so that the escapes added afterwards are not escaped
            // again. Example: "A_1%" becomes "A\_1\%", which PostgreSQL's default LIKE escape
            // reads literally.
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
        }
    }
}
