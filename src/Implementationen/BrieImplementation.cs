/*
 * Queries Brie import records through a mapper, narrowing every query to one brie_key_brik. Most
 * queries also add a condition on brie_importstatus, all joined with Und. General lookups go
 * through the base HoleAlleFuerFilter. The pre-checked, to-be-processed and counting queries go to
 * dedicated mapper methods with the same kind of filter objects. The status is compared as a byte,
 * matching how records store it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using GlobaleDefinitionen;


namespace Implementationen
{
    public class BrieImplementation : ImplementationenBasis<Brie, IBrieMapper>, IBrieService
    {
        public BrieImplementation()
            : base(new BrieMapper())
        {
        }

        public BrieImplementation(IBrieMapper mapper)
            : base(mapper)
        {
        }

        public BrieImplementation(IBrieMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        public ObservableCollection<Brie> ErmittleDatenAnhandKeyBrik(ServerParameter serverParameter, int keyBrik)
        {
            // Returns all records of the Brik, whatever their status.
            var filter = new List<Filterkriterium> { _ErstelleFilterFuerKeyBrik(keyBrik) };
            return HoleAlleFuerFilter(serverParameter, filter);
        }

        public ObservableCollection<Brie> ErmittleAeanGeprueftDatenAnhandKeyBrik(ServerParameter serverParameter, int keyBrik)
        {
            var filter = new List<Filterkriterium> { _ErstelleFilterFuerKeyBrik(keyBrik) };
            // Same Brik-only filter, but the mapper's own query decides what counts as checked.
            return Mapper.ErmittleAeanGeprueftDatenAnhandKeyBrik(serverParameter, filter);
        }

        public ObservableCollection<Brie> ErmittleArtikelweiseErfolgreichGepruefteDaten(ServerParameter serverParameter,
            int keyBrik)
        {
            return _ErmittleDatenAnhandKeyBrikUndStatus(serverParameter, keyBrik, ImportStatus.ArtikelweiseGeprueft);
        }

        public ObservableCollection<Brie> ErmittleAnzulegendeArtikel(ServerParameter serverParameter, int keyBrik, int top)
        {
            // Records still to create are those checked per article or already in work; top is
            // passed unchanged to the mapper.
            var filter = _ErstelleFilterFuerNochZuVerarbeitendeArtikel(keyBrik);
            return Mapper.ErmittleZuVerarbeitendeArtikelAnhandKeyBrik(serverParameter, filter, top);
        }

        /// <summary>
        /// Shared by the list query and the count, so the count refers to the same records
        /// ErmittleAnzulegendeArtikel selects.
        /// </summary>
        private List<Filterkriterium> _ErstelleFilterFuerNochZuVerarbeitendeArtikel(int keyBrik)
        {
            var filter = new List<Filterkriterium>
            {
                _ErstelleFilterFuerKeyBrik(keyBrik),
                _ErstelleFilterMitImportStatusInListe(new List<ImportStatus>
                {
                    ImportStatus.ArtikelweiseGeprueft,
                    ImportStatus.InArbeit
                })
            };
            return filter;
        }

        public ObservableCollection<Brie> ErmittleArtikelweiseErfolgreichGepruefteDatenMitKeyAgru(
            ServerParameter serverParameter, int keyBrik)
        {
            // Adds brie_key_agru greater than 0 to the per-article status filter.
            var filter = new List<Filterkriterium>
            {
                _ErstelleFilterFuerKeyBrik(keyBrik),
                _ErstelleFilterMitImportStatus(ImportStatus.ArtikelweiseGeprueft),
                _ErmittleFilterFuerGesetztenKeyAgru()
            };
            return HoleAlleFuerFilter(serverParameter, filter);
        }

        public ObservableCollection<Brie> ErmittleZeilenweiseErfolgreichGepruefteDaten(ServerParameter serverParameter,
            int keyBrik)
        {
            return _ErmittleDatenAnhandKeyBrikUndStatus(serverParameter, keyBrik, ImportStatus.ZeilenweiseGeprueft);
        }

        public ObservableCollection<Brie> ErmittleErfolgreichImportierteDaten(ServerParameter serverParameter,
            int keyBrik)
        {
            return _ErmittleDatenAnhandKeyBrikUndStatus(serverParameter, keyBrik, ImportStatus.ErfolgreichImportiert);
        }

        public int ErmittleAnzahlNochZuVerarbeitendeArtikel(ServerParameter serverParameter, int keyBrik)
        {
            var filter = _ErstelleFilterFuerNochZuVerarbeitendeArtikel(keyBrik);
            // Uses the same filter as ErmittleAnzulegendeArtikel, so the two stay consistent when
            // the status filter changes.
            return Mapper.ErmittleAnzahlNochZuVerarbeitendeArtikel(serverParameter, filter);
        }

        /// <summary>
        /// Shared by the single-status queries: Brik key equal and import status equal, both joined
        /// with Und.
        /// </summary>
        private ObservableCollection<Brie> _ErmittleDatenAnhandKeyBrikUndStatus(ServerParameter serverParameter,
            int keyBrik, ImportStatus importStatus)
        {
            var filter = new List<Filterkriterium>
            {
                _ErstelleFilterFuerKeyBrik(keyBrik),
                _ErstelleFilterMitImportStatus(importStatus)
            };
            return HoleAlleFuerFilter(serverParameter, filter);
        }

        private Filterkriterium _ErmittleFilterFuerGesetztenKeyAgru()
        {
            // Records whose brie_key_agru is 0 or negative are excluded.
            return Filterkriterium.FilterkriteriumFuer(Filtertyp.Und,
                Operator.GroesserAls,
                "brie_key_agru",
                0);
        }

        private Filterkriterium _ErstelleFilterFuerKeyBrik(int keyBrik)
        {
            return Filterkriterium.FilterkriteriumFuer(Filtertyp.Und,
                Operator.Gleich,
                "brie_key_brik",
                keyBrik);
        }

        private Filterkriterium _ErstelleFilterMitImportStatus(ImportStatus importStatus)
        {
            // Cast to byte because brie_importstatus holds the enum's byte value, as set in
            // BriStammdatenCsvZeilenWandler.
            return Filterkriterium.FilterkriteriumFuer(Filtertyp.Und,
                Operator.Gleich,
                "brie_importstatus",
                (byte)importStatus);
        }

        private Filterkriterium _ErstelleFilterMitImportStatusInListe(
            IEnumerable<ImportStatus> listeImportStatus)
        {
            // SelectIn with the array of byte values matches any of the listed statuses; an empty
            // list gives an empty array.
            return
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und,
                    Operator.SelectIn,
                    "brie_importstatus",
                    listeImportStatus.Select(x => (byte)x).ToArray());
        }
    }
}
