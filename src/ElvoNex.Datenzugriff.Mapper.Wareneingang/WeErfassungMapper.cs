/*
 * Loads the goods-receipt data of an article variant for one branch, one row per size of its size
 * group. HoleAlleFuerFilter keeps the branch key in _KeyFili, and the same query reads it twice:
 * _ErstelleParameterliste as @KeyFili and ErzeugeDatenObjektAus for each row. The field must
 * therefore be set before the base query runs, and one instance serves one branch at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Abbildungen.Wareneingang;

namespace ElvoNex.Datenzugriff.Mapper.Wareneingang
{
    /// <summary>
    /// Die Artikeldaten der Wareneingangserfassung: je Groesse (grps ueber agru_gg) der Ausfuehrung eine Zeile mit Bestand und Dispo (abes)
    /// der Filiale, dazu Identnr, Modell, Hersteller (Lieferant), Handelsmarke, Hersteller-Artikelnr., letzter Wareneingang (wkop/wpar)
    /// und naechster Liefertermin offener Auftraege (bpar/bkop). Nur lesend; es gibt keine Tabelle weerfassung.
    /// </summary>
    public class WeErfassungMapper : DatenMapper<WeErfassung>, IWeErfassungMapper
    {
        /// <summary>
        /// Sizes come from grps, so every size appears even without stock, and COALESCE turns
        /// missing stock into 0. A size group with positions 1 to 3 and a stock row only for
        /// position 2 with 4 in stock and 1 in dispo yields three rows: 0/0, 4/1, 0/0. The last
        /// receipt is the variant's latest receipt date, and the delivery date is the earliest
        /// delivery time over open orders; both are null without matches.
        /// </summary>
        private const string _SqlArtikeldaten = @"
SELECT agru_key_agru, aaus_key_aaus, agru_matchcode, agru_limod, lief_kurz, agru_trademark, aaus_herst_anr,
       (SELECT MAX(wkop_eingangsdatum)
          FROM dbo.wpar WITH (NOLOCK)
          JOIN dbo.wkop WITH (NOLOCK) ON wkop_key_wkop = wpar_key_wkop
         WHERE wpar_key_agru = agru_key_agru AND wpar_key_aaus = aaus_key_aaus) AS letzter_we,
       (SELECT MIN(bpar_liefzeit)
          FROM dbo.bpar WITH (NOLOCK)
          JOIN dbo.bkop WITH (NOLOCK) ON bkop_mandant = bpar_mandant AND bkop_bestnr = bpar_bestnr
         WHERE bpar_mandant = agru_mandant AND bpar_key_agru = agru_key_agru AND bpar_key_aaus = aaus_key_aaus
           AND bkop_statuswe = 0) AS liefertermin,
       grps_pos_ref, grps_groesse,
       COALESCE(abes_m_bestand, 0) AS abes_m_bestand, COALESCE(abes_m_dispo, 0) AS abes_m_dispo
  FROM dbo.agru WITH (NOLOCK)
  JOIN dbo.aaus WITH (NOLOCK) ON aaus_mandant = agru_mandant AND aaus_key_agru = agru_key_agru
  JOIN dbo.grps WITH (NOLOCK) ON grps_mandant = agru_mandant AND grps_gg = agru_gg
  LEFT JOIN dbo.lief WITH (NOLOCK) ON lief_mandant = agru_mandant AND lief_key_lief = agru_key_lief
  LEFT JOIN dbo.abes WITH (NOLOCK) ON abes_mandant = agru_mandant AND abes_key_fili = @KeyFili AND abes_key_agru = agru_key_agru
                                  AND abes_key_aaus = aaus_key_aaus AND abes_pos_ref = grps_pos_ref
 WHERE agru_mandant = @Mandant " + PlatzhalterWhere + @"
 ORDER BY grps_pos_ref";

        private int _KeyFili;

        public ObservableCollection<WeErfassung> HoleAlleFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien, int keyFili)
        {
            _KeyFili = keyFili;
            return _HoleAlleFuerFilter(parameter, filterkriterien, _SqlArtikeldaten);
        }

        public override WeErfassung ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            // Article-level values repeat on every size row; the nested WeArtikeldaten holds them
            // together with the size data.
            var artikeldaten = new WeArtikeldaten
            {
                KeyAgru = _ErmittleWert<int>(datensatz, "agru_key_agru"),
                KeyAaus = _ErmittleWert<byte>(datensatz, "aaus_key_aaus"),
                Identnr = _ErmittleWert<int>(datensatz, "agru_matchcode"),
                Modell = _ErmittleWert<string>(datensatz, "agru_limod"),
                Hersteller = _ErmittleWert<string>(datensatz, "lief_kurz"),
                Handelsmarke = _ErmittleWert<string>(datensatz, "agru_trademark"),
                Herstellerartnr = _ErmittleWert<string>(datensatz, "aaus_herst_anr"),
                LetzterWe = _ErmittleWert<DateTime?>(datensatz, "letzter_we"),
                Liefertermin = _ErmittleWert<DateTime?>(datensatz, "liefertermin"),
                KeyFili = _KeyFili,
                PosRef = _ErmittleWert<byte>(datensatz, "grps_pos_ref"),
                Groesse = _ErmittleWert<string>(datensatz, "grps_groesse"),
                Bestand = _ErmittleWert<decimal>(datensatz, "abes_m_bestand"),
                Dispo = _ErmittleWert<decimal>(datensatz, "abes_m_dispo")
            };
            // Keys are copied onto the outer object, with the branch taken from _KeyFili rather
            // than the row, since the query does not select a branch column.
            return new WeErfassung
            {
                KeyFili = _KeyFili, KeyAgru = artikeldaten.KeyAgru, KeyAaus = artikeldaten.KeyAaus, PosRef = artikeldaten.PosRef,
                WeArtikeldaten = artikeldaten
            };
        }

        protected override Dictionary<string, object> _ErstelleParameterliste()
        {
            // Keeps the base parameters and adds the branch key that the SQL references.
            var parameter = base._ErstelleParameterliste();
            parameter["@KeyFili"] = _KeyFili;
            return parameter;
        }
    }
}
