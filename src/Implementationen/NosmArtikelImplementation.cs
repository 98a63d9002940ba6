/*
 * Builds the order-suggestion list for the NOSM view and returns it as JSON. LadeBestellvorgaenge
 * loads the list field definitions, reads option values and filter criteria, and lets the mapper
 * select the articles. It then has suggestions computed, drops articles without a suggestion,
 * optionally keeps only those meeting their MBM and MBW thresholds, formats article numbers, and
 * serializes the result. The field definitions go back beside the JSON, so the client receives
 * both. Any exception, including the null check on the mapper result, is turned into an error
 * Ergebnis by _BehandleTypedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Abbildungen.NOSM;
using ElvoNex.Tools;
using GlobaleDefinitionen.Extensions;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class NosmArtikelImplementation :
        ImplementationenBasis<NosmArtikel, INosmArtikelauswahlMapper>,
        INosmArtikelService,
        IImplementation<NosmArtikel>
    {
        private readonly IOptiService _OptiService;
        private readonly INosmFilterProvider _FilterProvider;
        private readonly IFergService _FergImplementation;
        private readonly IJsonSerialisierer _JsonSerialisierer;
        private readonly INosmBestellvorschlagErmittler _NosmBestellvorschlagErmittler;
        private readonly IArtikellistenDefinitionenErmittler _ArtikellistenDefinitionenErmittler;

        public NosmArtikelImplementation()
            : this(
                new OptiImplementation(),
                new ElvoNex.Datenzugriff.Artikelverwaltung.Mapper.NOSM.NosmArtikelauswahlMapper(),
                new NosmFilterProvider(),
                new FergImplementation(new DefinitionenErmittler()),
                new JsonSerialisierer(),
                new NosmBestellvorschlagErmittler(),
                new ArtikellistenDefinitionenErmittler())
        {
        }

        public NosmArtikelImplementation(IOptiService optiService, INosmArtikelauswahlMapper mapper, INosmFilterProvider filterProvider, IFergService fergImplementation, IJsonSerialisierer jsonSerialisierer, INosmBestellvorschlagErmittler nosmBestellvorschlagErmittler, IArtikellistenDefinitionenErmittler artikellistenDefinitionenErmittler)
            : base(mapper)
        {
            _OptiService = optiService;
            _FilterProvider = filterProvider;
            _FergImplementation = fergImplementation;
            _JsonSerialisierer = jsonSerialisierer;
            _NosmBestellvorschlagErmittler = nosmBestellvorschlagErmittler;
            _ArtikellistenDefinitionenErmittler = artikellistenDefinitionenErmittler;
        }

        /// <summary>
        /// Impersonation is allowed, not required, for this service operation.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<NosmArtikelErgebnis> LadeBestellvorgaenge(ServerParameter serverParameter, NosmFilterParameter filterParameter)
        {
            try
            {
                // Loaded first because the same list goes to the mapper and into the result.
                var listeFerg = _LadeFerg(serverParameter, filterParameter.KeyFerg);

                var optionAbgabeMbmMbw = _OptiService.HoleBoolWert(serverParameter, 5010);
                var standardFilterKriterien = _FilterProvider.ErstelleFilterFuer(serverParameter, filterParameter);
                var artikellistenDefinitionen = _ArtikellistenDefinitionenErmittler.HoleArtikellistenDefinitionen(serverParameter);

                var nosmArtikel = Mapper.HoleArtikelAuswahl(
                    serverParameter,
                    standardFilterKriterien,
                    filterParameter.ListeKeyAgru,
                    listeFerg,
                    optionAbgabeMbmMbw,
                    artikellistenDefinitionen);

                if (nosmArtikel == null)
                {
                    // Thrown inside the try, so it reaches the caller as an error result, not as
                    // an exception.
                    throw new ErgebnisUnerwarteterFehler("Fehler in NosmArtikelImplementation - LadeBestellvorgaenge. Die Liste aus HoleArtikelAuswahl ist null.");
                }

                // Runs before both filters, which read VorschlagMenge and VorschlagEkNetto.
                _NosmBestellvorschlagErmittler.ErstelleBestellvorschlaege(nosmArtikel);

                nosmArtikel = _EntferneElementeOhneVorschlagsmenge(nosmArtikel);

                nosmArtikel = _FiltereNachBestellvorschlaegeGroesserGleichMbmMbw(filterParameter, nosmArtikel);

                // Formatting after filtering touches only the articles that are returned.
                _FormatiereArtikelnummer(serverParameter, nosmArtikel);

                var serialisiereListe = _JsonSerialisierer.Serialisiere(nosmArtikel);

                return Ergebnis<NosmArtikelErgebnis>.Erfolg(new NosmArtikelErgebnis
                                                            {
                                                                ListeFerg = listeFerg,
                                                                JsonListenElemente = serialisiereListe
                                                            });
            }
            catch (Exception ex)
            {
                return _BehandleTypedException<NosmArtikelErgebnis>(serverParameter, ex);
            }
        }

        /// <summary>
        /// Applies only with NurVorschlaege set, and a threshold of 0 counts as unset. With MBM 10,
        /// MBW 0 and VorschlagMenge 12 the article is kept. With MBM 0, MBW 50 and VorschlagEkNetto
        /// 40 it is dropped. With MBM 10, MBW 50, quantity 12 and value 40 it is dropped, because
        /// both must be met when both are set.
        /// </summary>
        private ObservableCollection<NosmArtikel> _FiltereNachBestellvorschlaegeGroesserGleichMbmMbw(NosmFilterParameter filterParameter, ObservableCollection<NosmArtikel> liste)
        {
            if (!filterParameter.NurVorschlaege)
            {
                return liste;
            }

            return
                new ObservableCollection<NosmArtikel>(
                    liste.Where(
                        x =>
                        (x.MBM == 0 && x.MBW == 0)
                        || (x.MBM == 0 && x.VorschlagEkNetto >= x.MBW)
                        || (x.MBW == 0 && x.VorschlagMenge >= x.MBM)
                        || (x.VorschlagMenge >= x.MBM && x.VorschlagEkNetto >= x.MBW)));
        }

        /// <summary>
        /// Entfernt alle Elemente aus der Liste, die keinen Bestellvorschlag haben (VorschlagMenge=0)
        /// </summary>
        /// <param name="liste">Liste, die auf 0-Mengen untersucht wird.</param>
        /// <returns>Liste ohne Elemente mit Bestellvorschlag = 0</returns>
        private ObservableCollection<NosmArtikel> _EntferneElementeOhneVorschlagsmenge(IEnumerable<NosmArtikel> liste)
        {
            // Uses != 0, so articles with a negative VorschlagMenge stay in the list.
            return new ObservableCollection<NosmArtikel>(liste.Where(x => x.VorschlagMenge != 0));
        }

        /// <summary>
        /// Loads the stored definitions for list type NOSM and the given key, then completes the
        /// list in place.
        /// </summary>
        private ObservableCollection<Ferg> _LadeFerg(ServerParameter serverParameter, int keyFerg)
        {
            var listeFerg = _FergImplementation.HoleAlleFuer(serverParameter, "NOSM", keyFerg);
            _FuegeFelderFuerBearbeitungHinzu(listeFerg);
            return listeFerg;
        }

        /// <summary>
        /// Appends a hidden NOSM entry for each definition that ErmittleFehlendeDefinitionen
        /// reports as missing, with the key cast to short as ferg_listenreferenz. Existing entries
        /// are left unchanged.
        /// </summary>
        private void _FuegeFelderFuerBearbeitungHinzu(ObservableCollection<Ferg> filterErgebnisListe)
        {
            var listenDefinitionen = new NosmListenDefinitionen();
            var fehlendeDefinitionen = listenDefinitionen.ErmittleFehlendeDefinitionen(filterErgebnisListe);

            fehlendeDefinitionen.ToList().ForEach(f => filterErgebnisListe.Add(new Ferg
                                                                               {
                                                                                   ferg_listenreferenz = (short)f.Key,
                                                                                   ferg_sichtbar = false,
                                                                                   ferg_listentyp = "NOSM"
                                                                               }));
        }

        /// <summary>
        /// Diese Methode setzt das Format der Artikelnummer so um wie in OPTI unter der Option 189 hinterlegt.
        /// </summary>
        private void _FormatiereArtikelnummer(ServerParameter serverParameter, IList<NosmArtikel> liste)
        {
            // Null or empty lists return before the option is read.
            if (liste == null || !liste.Any())
            {
                return;
            }

            var formatVorgabe = _OptiService.HoleStringWert(serverParameter, 189);

            // Without a format value, FormatierteArtikelNr is not set at all.
            if (string.IsNullOrEmpty(formatVorgabe))
            {
                return;
            }

            foreach (var nosmArtikel in liste)
            {
                nosmArtikel.FormatierteArtikelNr = nosmArtikel.agru_anr.FormatiereAus(formatVorgabe);
            }
        }
    }
}
