/*
 * Loads storefront article export rows. HoleDaten stores the server parameters and filter value
 * and builds a filter through the overridable _ErstelleExportArtikelFilter. It asks the export
 * service for rows matching that filter and AktuellerShop's key, then passes them through the
 * corrector that resets renamed properties. The shop type comes from the virtual _SetzeShopart,
 * called once in the constructor. Per-call state lives in instance fields that each call
 * overwrites, so one instance serves one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelDatenLader : ISchaufensterArtikelDatenLader
    {
        private readonly ISchaufensterArtikelFilterErsteller _SchaufensterArtikelFilterErsteller;
        private readonly ISchaufensterArtikelExportService _SchaufensterArtikelExportService;
        private readonly ISchaufensterArtikelKorrigierer _SchaufensterArtikelKorrigierer;

        protected ServerParameter _ServerParameter;
        /// <summary>
        /// Nothing in this class assigns it; a caller or subclass must set it before
        /// _HoleExportDaten reads its key, otherwise the resulting NullReferenceException is logged
        /// and an empty collection is returned.
        /// </summary>
        public Shop AktuellerShop { get; set; }
        private ObservableCollection<SchaufensterArtikelExport> _ExportDaten;
        private int _SchaufensterFilter;
        protected string _Shopart;

        public SchaufensterArtikelDatenLader(ISchaufensterArtikelFilterErsteller schaufensterArtikelFilterErsteller,
            ISchaufensterArtikelExportService schaufensterArtikelExportService,
            ISchaufensterArtikelKorrigierer schaufensterArtikelKorrigierer)
        {
            _SchaufensterArtikelExportService = schaufensterArtikelExportService;
            _SchaufensterArtikelKorrigierer = schaufensterArtikelKorrigierer;
            _SchaufensterArtikelFilterErsteller = schaufensterArtikelFilterErsteller;
            // Virtual call from the constructor: an override runs before the subclass constructor
            // body, so it sees none of the subclass's own fields.
            _SetzeShopart();
        }

        protected virtual void _SetzeShopart()
        {
            _Shopart = "Schuhe.de";
        }

        public ObservableCollection<SchaufensterArtikelExport> HoleDaten(ServerParameter serverParameter, int schaufensterFilter)
        {
            _Initialisiere(serverParameter, schaufensterFilter);
            _ErmittleExportDaten();
            return _ExportDaten;
        }

        private void _ErmittleExportDaten()
        {
            // If the corrector fails, _ExportDaten keeps the uncorrected rows from the service; if
            // the query fails, it keeps the empty collection from _Initialisiere.
            try
            {
                _HoleExportDaten();
                _SetzeUmbenannteEigenschaftenZurueck();
            }
            catch (Exception exception)
            {
                _SchreibeLogeintragFuerException(exception);
            }
        }

        private void _Initialisiere(ServerParameter serverParameter, int schaufensterFilter)
        {
            // Thrown outside the try in _ErmittleExportDaten, so it reaches the caller; it also
            // keeps _ServerParameter non-null for logging.
            if (serverParameter == null)
            {
                throw new ArgumentNullException(nameof(serverParameter));
            }

            _ServerParameter = serverParameter;
            _SchaufensterFilter = schaufensterFilter;
            _ExportDaten = new ObservableCollection<SchaufensterArtikelExport>();
        }

        private void _HoleExportDaten()
        { 
            var exportArtikelFilter = _ErstelleExportArtikelFilter();
            _ExportDaten = _SchaufensterArtikelExportService.HoleMitFilterUndKeyShop(
                _ServerParameter, exportArtikelFilter, AktuellerShop.shop_key_shop);
        }

        protected virtual IList<Filterkriterium> _ErstelleExportArtikelFilter()
        {
            return _SchaufensterArtikelFilterErsteller.ErstelleExportArtikelFilterFuer(_ServerParameter, _Shopart, _SchaufensterFilter);
        }

        private void _SetzeUmbenannteEigenschaftenZurueck()
        {
            _ExportDaten = _SchaufensterArtikelKorrigierer.SetzeUmbenannteEigenschaftenZurueck(_ServerParameter, _ExportDaten);
        }

        private void _SchreibeLogeintragFuerException(Exception exception)
        {
            ElvoNex.LogSchreiber.SchreibeException(exception, _ServerParameter.UserId, "IPOS");
        }
    }
}
