/*
 * Fetches Bkor evaluation rows for an article, with one query per requested evaluation kind.
 * ErmittleDatenFuer stores its arguments in fields. If the article is missing or the kind list is
 * empty, it logs an error and returns an empty list. Otherwise it gets a filter for each kind from
 * the filter factory, gets the matching rows from the mapper and concatenates them. A failure for
 * one kind is logged and adds nothing, so the other kinds still return their rows.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class KennzahlenAuswertungBkor : IKennzahlenAuswertungBkor
    {
        private readonly IKennzahlenAuswertungBkorFilterFabrik _KennzahlenFilterFabrik;
        private readonly IKennzahlenWerteBkorMapper _Mapper;
        private ServerParameter _ServerParameter;
        private Artikeldaten _Artikel;
        protected IList<BkorWerte> _BkorWerteListe;

        public KennzahlenAuswertungBkor() : this(new KennzahlenWerteBkorMapper(), new KennzahlenAuswertungBkorFilterFabrik()) { }

        public KennzahlenAuswertungBkor(IKennzahlenWerteBkorMapper mapper, IKennzahlenAuswertungBkorFilterFabrik kennzahlenFilterFabrik)
        {
            _Mapper = mapper;
            _KennzahlenFilterFabrik = kennzahlenFilterFabrik;
        }
        
        public IList<KennzahlenWerteBkor> ErmittleDatenFuer(ServerParameter parameter, Artikeldaten artikel, IList<BkorWerte> bkorWerte)
        {
            _UebernehmeParameter(parameter, artikel, bkorWerte);
            if (!_SindArtikelUndBkorwerteGueltig())
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Artikel oder Bkorwerte nicht vorhanden.", _ServerParameter.UserId, "KennzahlenAuswertungBkor", null);
                return new List<KennzahlenWerteBkor>();
            }

            return _ErmittleKennzahlenWerteBkor();
        }

        private void _UebernehmeParameter(ServerParameter serverParameter, Artikeldaten artikel, IList<BkorWerte> bkorWerte)
        {
            // Only the server parameters are mandatory here; a null article or kind list is dealt
            // with after storing, where the log entry needs the user id.
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");

            _ServerParameter = serverParameter;
            _Artikel = artikel;
            _BkorWerteListe = bkorWerte;
        }

        private bool _SindArtikelUndBkorwerteGueltig()
        {
            return _Artikel != null && _BkorWerteListe != null && _BkorWerteListe.Count > 0;
        }

        private IList<KennzahlenWerteBkor> _ErmittleKennzahlenWerteBkor()
        {
            var daten = new List<KennzahlenWerteBkor>();
            // Results follow the order of the kind list: for Bestand then EkVerkauf, all Bestand
            // rows come before all EkVerkauf rows.
            foreach (var bkorWert in _BkorWerteListe)
            {
                var kennzahlen = _HoleKennzahlenBkor(bkorWert);
                // A null or empty mapper result is skipped, and the returned list is never null.
                if (kennzahlen != null && kennzahlen.Count > 0) daten.AddRange(kennzahlen);
            }
            return daten;
        }

        private IList<KennzahlenWerteBkor> _HoleKennzahlenBkor(BkorWerte bkorwert)
        {
            try
            {
                var filter = _KennzahlenFilterFabrik.ErmittleFilterFuer(_Artikel, bkorwert);
                return _Mapper.HoleKennzahlenBkor(_ServerParameter, filter, bkorwert);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, _ServerParameter == null ? string.Empty : _ServerParameter.UserId, "IPOS");
                return new List<KennzahlenWerteBkor>();
            }
        }
    }
}
