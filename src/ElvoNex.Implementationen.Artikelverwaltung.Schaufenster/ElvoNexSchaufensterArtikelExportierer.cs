/*
 * Exporter variant that ignores the export-enabled option. It hands loading to an
 * ISchaufensterArtikelDatenLader and file writing to an ISchaufensterArtikelDateiExportierer. The
 * base Exportiere still reads the transfer path, filter and EK netto options and the first
 * Mandant, then calls the overridden step below, which passes those values on.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using Implementationen.Artikelverwaltung;

namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    public class ElvoNexSchaufensterArtikelExportierer : SchaufensterArtikelExportierer
    {
        private readonly ISchaufensterArtikelDatenLader _SchaufensterArtikelDatenLader;
        private readonly ISchaufensterArtikelDateiExportierer _SchaufensterArtikelDateiExportierer;
        private ObservableCollection<SchaufensterArtikelExport> _ExportDaten;

        public ElvoNexSchaufensterArtikelExportierer() : this(new OptiImplementation(), new MansImplementation(), new ElvoNexSchaufensterArtikelDatenLader(),
            new ElvoNexSchaufensterArtikelDateiExportierer())
        {   }

        /// <summary>
        /// The base parameterless constructor runs first and builds its own default collaborators;
        /// the two services it set are replaced here.
        /// </summary>
        public ElvoNexSchaufensterArtikelExportierer(IOptiService optiService, IMansService mansService, ISchaufensterArtikelDatenLader schaufensterArtikelDatenLader, ISchaufensterArtikelDateiExportierer schaufensterArtikelDateiExportierer)
        {
            _OptiService = optiService;
            _MansService = mansService;
            _SchaufensterArtikelDatenLader = schaufensterArtikelDatenLader;
            _SchaufensterArtikelDateiExportierer = schaufensterArtikelDateiExportierer;
        }

        protected override void _ErmittleOptionsFuerSchaufensterArtikelExport()
        {
            // Always true, so the base class never returns its disabled message for this variant.
            _SollExportiertWerden = true;
        }

        protected override string _ErmittleUndExportiereSchaufensterDaten()
        {
            _ErmittleDieExportDaten();
            // The loader logs and swallows its own failures and then returns an empty collection,
            // so a failed load also ends in this message rather than an exception.
            if (_ExportDaten == null || !_ExportDaten.Any())
            {
                return "Es wurden keine SchaufensterArtikel gefunden.";
            }

            _FuehreDenExportDurch();
            // An empty string is the base class's success result.
            return string.Empty;
        }

        private void _ErmittleDieExportDaten()
        {
            _ExportDaten = _SchaufensterArtikelDatenLader.HoleDaten(_Parameter, _SchaufensterFilter);
        }

        private void _FuehreDenExportDurch()
        {
            _SchaufensterArtikelDateiExportierer.Exportiere(_Parameter, _TransferPfad, _Mandant.mans_ilnummer, _ExportDaten, _LetzteAusfuehrung, _EkNettoExportieren);
        }
    }
}
