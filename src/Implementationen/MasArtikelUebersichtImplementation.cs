/*
 * Serves the feature-editing article overview as JSON. It records the "only articles with image"
 * choice as a user option and loads column settings for the given column definition. It then
 * queries articles through the mapper, capped at a limit that depends on whether an image column
 * is shown, after appending any edit fields missing from the settings. When a setting refers to
 * marketplaces, it fetches active marketplaces in batches and attaches them to each article,
 * marked Abgebildet so that later change detection can ignore unchanged entries. Any exception is
 * logged and turns the result into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using ElvoNex.GlobaleDefinitionen.Basis.SL;
using ElvoNex.GlobaleDefinitionen.Basis.SL.GlobaleDefinitionen;
using ElvoNex.Implementationen;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;
using IAeinService = GlobaleDefinitionen.Einstellungenverwaltung.IAeinService;


namespace Implementationen
{


    public class MasArtikelUebersichtImplementation : ImplementationenBasis<MasArtikelUebersicht, ElvoNex.Datenzugriff.IMasArtikelUebersichtMapper>,
        IMasArtikelUebersichtService
    {
        /// <summary>
        /// Default result cap when no image column is shown and the stored option is 0.
        /// </summary>
        private const int _MaximaleAnzahlOhneBild = 10000;
        /// <summary>
        /// Batch size for marketplace queries, keeping each query's article-key list bounded.
        /// </summary>
        private const int _AnzahlArtikelJeAbruf = 1000;
        /// <summary>
        /// Smaller result cap used whenever the settings contain an image column.
        /// </summary>
        private const int _MaximaleAnzahlMitBild = 500;

        private readonly IJsonErzeuger<MasArtikelUebersicht> _JsonErzeuger;
        private readonly IMasUebersichtFilterProvider _FilterProvider;
        private readonly IAeinService _AeinService;
        private readonly IOptiService _OptiService;
        private readonly IMaplService _MaplService;
        private readonly IArtikellistenDefinitionenErmittler _ArtikellistenDefinitionenErmittler;

        /// <summary>
        /// Passes a null mapper, and relies on the _Erzeuge factory set in the chained constructor
        /// to supply one.
        /// </summary>
        public MasArtikelUebersichtImplementation() : this(null, new MasUebersichtFilterProvider(), new AeinImplementation(),
            new JsonErzeuger<MasArtikelUebersicht>(), new OptiImplementation(), new MaplImplementation(), new ArtikellistenDefinitionenErmittler()) { }


        public MasArtikelUebersichtImplementation(IMasArtikelUebersichtMapper mapper, IMasUebersichtFilterProvider filterProvider,
            IAeinService aeinService, IJsonErzeuger<MasArtikelUebersicht> jsonErzeuger, IOptiService optiService,
            IMaplService maplService, IArtikellistenDefinitionenErmittler artikellistenDefinitionenErmittler) : base(mapper)
        {
            _FilterProvider = filterProvider;
            _AeinService = aeinService;
            _JsonErzeuger = jsonErzeuger;
            _OptiService = optiService;
            _MaplService = maplService;
            _ArtikellistenDefinitionenErmittler = artikellistenDefinitionenErmittler;
            // Only this constructor assigns _Erzeuge; the session-factory constructor below does
            // not.
            _Erzeuge = ArtikelverwaltungFabrik.Erzeuge<IMasArtikelUebersichtMapper>; ;
        }




        public MasArtikelUebersichtImplementation(ElvoNex.Datenzugriff.IMasArtikelUebersichtMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
            _FilterProvider = new MasUebersichtFilterProvider();
            _AeinService = new AeinImplementation();
            _JsonErzeuger = new JsonErzeuger<MasArtikelUebersicht>();
            _OptiService = new OptiImplementation();
            _MaplService = new MaplImplementation();
            _ArtikellistenDefinitionenErmittler = new ArtikellistenDefinitionenErmittler();
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string HoleAlleAlsJsonFuerFilter(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter)
        {

            // Every failure, including one from an empty settings list, is logged with the user id
            // and returned as an empty string rather than thrown.
            try
            {

                // Runs before every step that reads Mapper.
                _ErstelleBenoetigtenMapper(parameter);
                _SpeichereEinstellungen(parameter, filterParameter);
                // The same column definition later scopes the marketplace query.
                var filterErgebnisListe = _HoleEinstellungenFuer(parameter, filterParameter.SpaltenDefinition);
                var artikelliste = _HoleArtikelFuer(parameter, filterParameter, filterErgebnisListe);
                _HoleMarkplaetze(parameter, filterParameter, filterErgebnisListe, artikelliste);
                return _ErstelleArtikelListeAlsJson(parameter, artikelliste);

            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Fehler beim Holen der Artikel für die Übersicht.", parameter.UserId, "MasArtikelUebersichtImplementation", ex);
                return string.Empty;
            }

        }

        private void _HoleMarkplaetze(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter, IList<Aein> einstellungen, IList<MasArtikelUebersicht> artikelliste)
        {
            if (!SollenMarktplaetzeWerden(artikelliste, einstellungen)) return;
            _HoleMarkplaetzeUndTrageInDieArtikelisteEin(parameter, einstellungen, filterParameter.SpaltenDefinition, artikelliste);
        }

        private bool SollenMarktplaetzeWerden(IEnumerable<MasArtikelUebersicht> artikelliste, IEnumerable<Aein> einstellungen)
        {

            // Both conditions are needed; an empty article list or settings without any mapl_ key
            // skip the marketplace queries entirely.
            return artikelliste != null && artikelliste.Any()
                && einstellungen.Any(x => x.aein_key_aein.Contains("mapl_"));
        }

        private void _HoleMarkplaetzeUndTrageInDieArtikelisteEin(ServerParameter parameter, IList<Aein> einstellungen, string spaltenDefinition, IList<MasArtikelUebersicht> artikelliste)
        {
            IEnumerable<Mapl> aktiveMarkplaetze = _HoleArtiveMarktplaetzeFuerDieArtikel(parameter, einstellungen, spaltenDefinition, artikelliste);
            _TrageMarktplaetzteInDieArtikellisteEin(aktiveMarkplaetze, artikelliste, einstellungen);
        }

        private IEnumerable<Mapl> _HoleArtiveMarktplaetzeFuerDieArtikel(ServerParameter parameter, IEnumerable<Aein> einstellungen, string spaltenDefinition, IEnumerable<MasArtikelUebersicht> artikelliste)
        {

            List<Mapl> aktiveMarkplaetze = new List<Mapl>();
            var artikelNummernListe = artikelliste.Select(x => x.agru_key_agru).ToList();
            // Batches by article key. For example, 2,500 articles give three calls: i=0 takes
            // 1,000, i=1000 takes 1,000, and i=2000 takes 500.
            for (int i = 0; i < artikelNummernListe.Count(); i += _AnzahlArtikelJeAbruf)
            {
                List<int> nummernListe = artikelNummernListe.Skip(i).Take(_AnzahlArtikelJeAbruf).ToList();
                // First() does not fail here, because the caller already ensured that at least one
                // setting exists; its context stands for all of them.
                IList<Mapl> machMarktplaetzeListe = _MaplService.HoleAktiveMarktplaetzeFuerDieArtikel(parameter, einstellungen.First().aein_kontext, spaltenDefinition, nummernListe);
                // Null or empty batch results are skipped, so the combined list only holds
                // returned marketplaces.
                if (machMarktplaetzeListe != null && machMarktplaetzeListe.Any()) aktiveMarkplaetze.AddRange(machMarktplaetzeListe);
            }

            return aktiveMarkplaetze;

        }

        private void _TrageMarktplaetzteInDieArtikellisteEin(IEnumerable<Mapl> aktiveMarkplaetze, IEnumerable<MasArtikelUebersicht> artikelliste, IEnumerable<Aein> einstellungen)
        {
            // Every article gets a fresh marketplace collection, which replaces anything it held
            // before.
            artikelliste.ToList().ForEach(artikel => { _TrageMarktplaetzteInDenArtikelEin(artikel, aktiveMarkplaetze, einstellungen); });
        }

        private void _TrageMarktplaetzteInDenArtikelEin(MasArtikelUebersicht artikel, IEnumerable<Mapl> marktplaetzeDerArtikel, IEnumerable<Aein> einstellungen)
        {
            artikel.Marktplaetze = new Marktplaetze();
            // One marketplace lookup per marketplace setting; other columns are ignored.
            var markplatzEinstellungen = einstellungen.Where(e => e.aein_key_aein.Contains("mapl_")).ToList();
            markplatzEinstellungen.ForEach(a => { _FuegeMarktplaetzeInDenArtikelEin(a, artikel, marktplaetzeDerArtikel); });
        }

        private void _FuegeMarktplaetzeInDenArtikelEin(Aein aein, MasArtikelUebersicht artikel, IEnumerable<Mapl> marktplaetzeDerArtikel)
        {
            // The marketplace number comes from the setting itself, so an article only receives
            // marketplaces that have a column.
            int keyMapl = aein.ErmittleMarkplatzNummer();
            // Matches on both the article key and the marketplace key. Without a match the article
            // has no entry for that column.
            Mapl marktPlatzDesArtikels = marktplaetzeDerArtikel.FirstOrDefault(m => m.ampl_key_agru == artikel.agru_key_agru && m.mapl_key_mapl == keyMapl);
            if (marktPlatzDesArtikels == null) return;
            // Active marketplaces get GleichNummer and inactive ones get UngleichNummer.
            // Abgebildet marks the entry as loaded, and MasMerkmalAenderungsUebernehmer skips it
            // unless its status changes.
            artikel.Marktplaetze[marktPlatzDesArtikels.mapl_key_mapl] = new Marktplatz(marktPlatzDesArtikels)
            {
                Aktiv = new FilterOptionenBool() { Option = marktPlatzDesArtikels.mapl_aktiv ? FilterOptionen.GleichNummer : FilterOptionen.UngleichNummer },
                Status = ElementStatus.Abgebildet
            };

        }



        private void _SpeichereEinstellungen(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter)
        {


            // The image filter choice is stored as "1" or "0" before the query runs, so it is
            // saved even if loading later fails.
            var optiBilderImGrid = new Opti
            {
                opti_option = (short)Optionen.BildInMerkmalsbearbeitung,
                opti_wert = filterParameter.NurArtikelMitBild ? "1" : "0"
            };
            _OptiService.SpeichereNeueOption(parameter, optiBilderImGrid);

        }

        private List<Aein> _HoleEinstellungenFuer(ServerParameter parameter, string spaltenDefinition)
        {
            return _AeinService.HoleMerkmaleFuer(parameter, spaltenDefinition).ToList();
        }

        private IList<MasArtikelUebersicht> _HoleArtikelFuer(ServerParameter parameter, MasMerkmalsbearbeitungFilterParameter filterParameter, List<Aein> filterErgebnisListe)
        {
            var filterListe = _FilterProvider.ErstelleFilterFuer(parameter, filterParameter);
            var artikellistenDefinitionen = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(parameter);
            // Checks the settings before the missing edit fields are appended, and any setting
            // with attribute "Bild" lowers the cap to 500.
            if (_SollenBilderImGridAngezeigtWerden(filterErgebnisListe))
            {
                Mapper.MaximaleAnzahlErgebnisse = _MaximaleAnzahlMitBild;
            }
            else
            {
                _SetzteMaxDatensaetzteAusOptionenOderStandardWert(parameter);
            }
            // Must run before the mapper query, so that the appended fields are part of the
            // requested columns.
            _FuegeFelderFuerBearbeitungHinzu(filterErgebnisListe);
            var artikelliste = Mapper.HoleArtikelUebersichtFuer(parameter, filterListe, filterErgebnisListe, artikellistenDefinitionen);
            return artikelliste;
        }

        private void _SetzteMaxDatensaetzteAusOptionenOderStandardWert(ServerParameter parameter)
        {
            // An option value of 0 falls back to 10,000; for example, a stored 2,000 caps results
            // at 2,000. The option is read twice.
            Mapper.MaximaleAnzahlErgebnisse = _OptiService.HoleIntWert(parameter, Optionen.MaxArtikelInDerÜbersicht) == 0 ?
                _MaximaleAnzahlOhneBild : _OptiService.HoleIntWert(parameter, Optionen.MaxArtikelInDerÜbersicht);
        }

        private bool _SollenBilderImGridAngezeigtWerden(List<Aein> filterErgebnisListe)
        {
            return filterErgebnisListe.FirstOrDefault(x => x.aein_attribut == "Bild") != null;
        }

        private void _FuegeFelderFuerBearbeitungHinzu(List<Aein> filterErgebnisListe)
        {
            var listenDefinitionen = new MasListenDefinitionen(filterErgebnisListe);
            var fehlendeDefinitionen = listenDefinitionen.ErmittleFehlendeDefinitionen(filterErgebnisListe);
            // Appended fields continue after the highest existing order. For example, a maximum of
            // 7 numbers the new fields 8, 9 and so on. An empty settings list makes Max throw.
            int maxReihenfolge = filterErgebnisListe.Max(f => f.aein_reihenfolge) + 1;
            fehlendeDefinitionen.ToList().ForEach(f =>
            {
                // Appended settings use the fixed context "Merkmalsbearbeitung" and are visible
                // unless their definition says NichtAnzeigen.
                filterErgebnisListe.Add(new Aein
                {
                    aein_kontext = "Merkmalsbearbeitung",
                    aein_key_aein = f.Value.Feldname,
                    aein_spalten = f.Value.Feldname,
                    aein_reihenfolge = maxReihenfolge++,
                    aein_istSichtbar = !f.Value.NichtAnzeigen
                });
            });
        }

        private string _ErstelleArtikelListeAlsJson(ServerParameter parameter, IList<MasArtikelUebersicht> artikelliste)
        {
            return _JsonErzeuger.ErzeugeAus(parameter, artikelliste);
        }

    }
}
