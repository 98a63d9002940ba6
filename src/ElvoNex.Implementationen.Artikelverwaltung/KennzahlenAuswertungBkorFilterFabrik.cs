/*
 * Builds the filter criteria for loading the booking records of one article for a given evaluation
 * kind. Every filter matches the article's agru and aaus keys. The evaluation kind picks one of
 * four variants, which differ in bkor_bestandsart and bkor_buchart. _PruefeParameter must run
 * first, because the builder methods read the article from the _Artikel field rather than from a
 * parameter.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungBkorFilterFabrik : IKennzahlenAuswertungBkorFilterFabrik
    {
        /// <summary>
        /// Set by _PruefeParameter on each call and read by the filter builders. It still holds the
        /// last article after the call returns.
        /// </summary>
        private Artikeldaten _Artikel;

        public IList<Filterkriterium> ErmittleFilterFuer(Artikeldaten artikel, BkorWerte bkorwert)
        {
            _PruefeParameter(artikel);

            // Any kind not listed here throws ArgumentOutOfRangeException, so each new BkorWerte
            // member needs its own case.
            switch (bkorwert)
            {
                case BkorWerte.Bestand:
                case BkorWerte.Lager:
                case BkorWerte.Bestellt:
                case BkorWerte.Retourenquote:
                case BkorWerte.VkBestand:
                case BkorWerte.LagerwertZugangAG:
                case BkorWerte.LagerwertZugangBemerkung:
                    return _ErstelleBestandFilter();
                case BkorWerte.VerkaufUndRetourenMenge:
                case BkorWerte.Dispo:
                case BkorWerte.UmsWaehr:
                case BkorWerte.LagerwertBilanzierung:
                    return _ErstelleUmsatzFilter();
                case BkorWerte.VerkaufEkWert:
                case BkorWerte.EkVerkauf:
                case BkorWerte.LagerwertVerkauf:
                case BkorWerte.LetzterVerkauf:
                    return _ErstelleVerkaufsFilter();
                case BkorWerte.Verfuegbar:
                case BkorWerte.LetzterDispo:
                    return _ErstelleBestellFilter();
                default:
                    throw new ArgumentOutOfRangeException("bkorwert");
            }
        }

        private void _PruefeParameter(Artikeldaten artikel)
        {
            if (artikel == null)
                throw new ArgumentNullException("artikel");
            _Artikel = artikel;
        }

        private IList<Filterkriterium> _ErstelleBestandFilter()
        {
            // Reads Grunddaten and Ausfuehrung without a null check, so the article must carry
            // both; the same holds for every variant below. This variant has no bkor_buchart
            // criterion, so records of every Buchart with bestandsart "B" match.
            return new List<Filterkriterium>
            {
                _ErstelleFilterkriterium("bkor_key_agru", Operator.Gleich,
                    _Artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("bkor_key_aaus", Operator.Gleich,
                    _Artikel.Ausfuehrung.aaus_key_aaus),
                _ErstelleFilterkriterium("bkor_bestandsart", Operator.Gleich,
                    "B")
            };
        }

        /// <summary>
        /// Same as the stock filter plus bkor_buchart with SelectIn. The value is handed over as
        /// the single string "9, 16", not as a list.
        /// </summary>
        private IList<Filterkriterium> _ErstelleUmsatzFilter()
        {
            return new List<Filterkriterium>
            {
                _ErstelleFilterkriterium("bkor_key_agru", Operator.Gleich,
                    _Artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("bkor_key_aaus", Operator.Gleich,
                    _Artikel.Ausfuehrung.aaus_key_aaus),
                _ErstelleFilterkriterium("bkor_bestandsart", Operator.Gleich,
                    "B"),
                _ErstelleFilterkriterium("bkor_buchart", Operator.SelectIn,
                    "9, 16")
            };
        }

        /// <summary>
        /// Restricts bkor_buchart to 9, passed as an int, unlike the string used in the Umsatz
        /// filter.
        /// </summary>
        private IList<Filterkriterium> _ErstelleVerkaufsFilter()
        {
            return new List<Filterkriterium>
            {
                _ErstelleFilterkriterium("bkor_key_agru", Operator.Gleich,
                    _Artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("bkor_key_aaus", Operator.Gleich,
                    _Artikel.Ausfuehrung.aaus_key_aaus),
                _ErstelleFilterkriterium("bkor_bestandsart", Operator.Gleich,
                    "B"),
                _ErstelleFilterkriterium("bkor_buchart", Operator.Gleich,
                    9)
            };
        }

        /// <summary>
        /// The only variant with bestandsart "D", combined with bkor_buchart 2.
        /// </summary>
        private IList<Filterkriterium> _ErstelleBestellFilter()
        {
            return new List<Filterkriterium>
            {
                _ErstelleFilterkriterium("bkor_key_agru", Operator.Gleich,
                    _Artikel.Grunddaten.agru_key_agru),
                _ErstelleFilterkriterium("bkor_key_aaus", Operator.Gleich,
                    _Artikel.Ausfuehrung.aaus_key_aaus),
                _ErstelleFilterkriterium("bkor_bestandsart", Operator.Gleich,
                    "D"),
                _ErstelleFilterkriterium("bkor_buchart", Operator.Gleich,
                    2)
            };
        }

        /// <summary>
        /// No caller passes typ, so every criterion gets Filtertyp.Gleich; the actual comparison
        /// comes from feldOperator.
        /// </summary>
        private Filterkriterium _ErstelleFilterkriterium(string feld, Operator feldOperator, object wert,
            Filtertyp typ = Filtertyp.Gleich)
        {
            return new Filterkriterium
            {
                Tabellenfeld = feld,
                Operator = feldOperator,
                Wert = wert,
                Filtertyp = typ
            };
        }
    }
}
