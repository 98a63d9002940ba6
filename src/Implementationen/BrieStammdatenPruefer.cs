/*
 * Checks and updates the master data of the articles that passed the import checks for one import
 * key. The entry method loads those records, builds a fixed chain of fifteen updaters, and passes
 * the record list through them one after another, each getting the list the previous one returned.
 * The list is then saved once if any record is marked as changed. Errors from the updaters and
 * from saving are merged into one result. Any exception is logged at FATAL level and turned into
 * an unexpected-error result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class BrieStammdatenPruefer : IBrieStammdatenPruefer
    {
        private readonly IBrieService _BrieImplementation;
        /// <summary>
        /// Rebuilt from the factory fields on every check, so it holds the updaters of the last
        /// call only.
        /// </summary>
        public IList<IBrieStammdatenAktualisierer> Aktualisierer { get; private set; }
        private ServerParameter _ServerParameter;
        private ObservableCollection<Brie> _ListeBries;

        public BrieStammdatenPruefer()
            : this(new BrieImplementation())
        {
        }

        /// <summary>
        /// Each factory is called once per check; assigning another delegate changes which updater
        /// runs in that slot of the chain.
        /// </summary>
        internal Func<IBrieStammdatenAktualisierer> _AbsatzAktualisierer = () => new AbsatzAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _ErlebnisAktualisierer = () => new ErlebnisAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _FarbenAktualisierer = () => new FarbenAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _FormAktualisierer = () => new FormAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _FutterAktualisierer = () => new FutterAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _GroessenAktualisierer = () => new GroessenAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _HandelsmarkeAktualisierer = () => new HandelsmarkeAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _KonditionengruppenAktualisierer = () => new KonditionengruppenAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _MaterialAktualisierer = () => new MaterialAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _ServicesAktualisierer = () => new ServicesAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _SohleAktualisierer = () => new SohleAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _SortimentskennzeichenAktualisierer = () => new SortimentkzAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _WarengruppenAktualisierer = () => new WarengruppenAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _WeitenAktualisierer = () => new WeitenAktualisierer();
        internal Func<IBrieStammdatenAktualisierer> _LiefAktualisierer = () => new LieferantenAktualisierer();

        public BrieStammdatenPruefer(IBrieService brieImplementation)
        {
            _BrieImplementation = brieImplementation;
        }

        /// <summary>
        /// Sets the shared fields first. If no records are found, it fails with the resource
        /// message before any updater is created.
        /// </summary>
        public Ergebnis PrufeStammdatenFuerErfolgreichImportierteArtikel(ServerParameter serverParameter, int brikKeyBrik)
        {
            try
            {
                _ServerParameter = serverParameter;
                var fehler = _LadeBriesFuerWeitereVerarbeitung(brikKeyBrik);

                if (fehler.HatFehler())
                {
                    return Ergebnis.Fehlschlag(fehler);
                }

                _ErstellePruefer();
                return _PruefeStammdatenAllerArtikel();
            }
            catch (Exception execeptionObjekt)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.FATAL, execeptionObjekt.ToString(), serverParameter.UserId, "IPOS");
                return Ergebnis.UnerwarteterFehler(execeptionObjekt.ToString());
            }
        }

        private void _ErstellePruefer()
        {
            // The list order is the run order. Each updater gets the list returned by the one
            // before, so moving an entry changes what later updaters see.
            Aktualisierer = new List<IBrieStammdatenAktualisierer>()
            {
                 _AbsatzAktualisierer(),
                 _ErlebnisAktualisierer(),
                 _FarbenAktualisierer(),
                 _FormAktualisierer(),
                 _FutterAktualisierer(),
                 _GroessenAktualisierer(),
                 _HandelsmarkeAktualisierer(),
                 _KonditionengruppenAktualisierer(),
                 _MaterialAktualisierer(),
                 _ServicesAktualisierer(),
                 _SohleAktualisierer(),
                 _SortimentskennzeichenAktualisierer(),
                 _WarengruppenAktualisierer(),
                 _WeitenAktualisierer(),
                 _LiefAktualisierer()
            };
        }

        private Ergebnis _PruefeStammdatenAllerArtikel()
        {
            var fehler = new FehlerObjekt();

            // Errors from one updater do not stop the loop; all fifteen run and their errors are
            // collected.
            foreach (var stammdatenAktualisierer in Aktualisierer)
            {
                fehler.AddRange(_AktualisiereStamdaten(stammdatenAktualisierer));
            }

            // Saving happens even when updaters reported errors, as long as the list holds changed
            // records.
            var objekt = this._SpeichereAktualisierteBries();

            if (objekt != null && objekt.HatFehler())
            {
                fehler.AddRange(objekt);
            }

            if (!fehler.HatFehler())
            {
                return Ergebnis.Erfolg();
            }

            return Ergebnis.Fehlschlag(fehler);
        }

        private FehlerObjekt _AktualisiereStamdaten(IBrieStammdatenAktualisierer brieStammdatenAktualisierer)
        {
            // Only a successful result with content replaces the list; a failed result or null
            // content leaves the previous list for the next updater.
            Ergebnis<ObservableCollection<Brie>> ergebnis = brieStammdatenAktualisierer.AktualisiereStammdaten(_ServerParameter, _ListeBries);

            if (ergebnis != null && ergebnis.Erfolgreich() && ergebnis.Inhalt != null)
            {
                _ListeBries = ergebnis.Inhalt;
            }
            else if (ergebnis != null)
            {
                // A null result, or an unsuccessful one that is neither fatal nor erroneous,
                // counts as no error and yields an empty FehlerObjekt.
                if (ergebnis.FatalFehlerhaft() || ergebnis.Fehlerhaft())
                {
                    return ergebnis.Fehler;
                }
            }

            return new FehlerObjekt();
        }

        private FehlerObjekt _SpeichereAktualisierteBries()
        {
            if (_ListeBries != null)
            {
                // Records whose Status is not Geaendert do not trigger saving, but once one is
                // Geaendert the whole list goes to SpeichereListe.
                if (_ListeBries.Any(x => x.Status == ElementStatus.Geaendert))
                {
                    return this._BrieImplementation.SpeichereListe(this._ServerParameter, _ListeBries);
                }
            }

            return new FehlerObjekt();
        }

        private FehlerObjekt _LadeBriesFuerWeitereVerarbeitung(int brikKeyBrik)
        {
            _ListeBries = _BrieImplementation.ErmittleArtikelweiseErfolgreichGepruefteDaten(_ServerParameter, brikKeyBrik);
            
            // A null list and an empty list both count as having no articles and produce the
            // resource error.
            if (_ListeBries == null || _ListeBries.Any() == false)
            {
                return new FehlerObjekt(StaticsResourcen.Resourcen["EsKoennenKeineArtikelAngelegtWerden"]);
            }

            return new FehlerObjekt();
        }
    }
}
