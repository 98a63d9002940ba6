/*
 * Acts as the service side for supplier orders and hands most work to injected collaborators.
 * Lists go to the base class's Mapper, details to the details service, status changes to the bkop
 * service, dispo bookings to the dispo booker, and mail sending to the report sender. Ordering
 * first updates delivery dates, drops the order numbers that step reports in its key list, and
 * then builds EDI messages for the rest. Most public operations catch exceptions, log them and
 * return a FehlerObjekt or a failed Ergebnis instead of throwing. Text filters pass through
 * PasseAnFuerInSuche before they reach a query. A small LIKE parser at the end turns * and ?
 * wildcards into % and _ with an optional trailing %.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using Datenzugriff;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.Exceptions;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Bestelluebersicht;
using ElvoNex.Implementationen.Artikelverwaltung.Report;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Implementationen.Edifact.Export;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    /// <summary>
    /// Every public operation here allows impersonation of the calling identity through
    /// OperationBehavior.
    /// </summary>
    public class LieferantenBestellungImplementation
        : ImplementationenBasis<LieferantenBestellung, ILieferantenBestellungMapper>, ILieferantenBestellungService
    {
        private readonly IBkopService _BkopService;
        private readonly ILieferantenBestellungDetailsService _DetailsService;
        private readonly IDateiLader _BilderLader;
        private readonly IBestellungsdatenErmittler _BestellungService;
        private readonly IEinheitlicherLieferterminAktualisierer _EinheitlicherLieferterminAktualisierer;
        private readonly IDispoBuchenLieferantenBestellungDetails _BestellungDetailsDispoBuchen;
        private readonly IBestellbriefReportEmailVersender _BestellbriefReportEmailVersender;
        /// <summary>
        /// Image bytes are cached by image name for the lifetime of this instance. Each name is
        /// loaded at most once per instance.
        /// </summary>
        private readonly IDictionary<string, byte[]> _PerRequestBilderCache = new Dictionary<string, byte[]>();
       
        /// <summary>
        /// Passes a null mapper to the base and builds default collaborators for every other
        /// dependency.
        /// </summary>
        public LieferantenBestellungImplementation()
            : this(null, new LieferantenBestellungDetailsImplementation(), new IposBilderLader(), 
                    new EdiNachrichtenFuerBestellungenErsteller(), new BkopImplementation(), 
                    new EinheitlicherLieferterminAktualisierer(), new DispoBuchenLieferantenBestellungDetails(),
                    new BestellbriefReportEmailVersender())
        {

        }

        public LieferantenBestellungImplementation(ILieferantenBestellungMapper mapper,
            ILieferantenBestellungDetailsService detailsService,
            IDateiLader bilderLader,
            IBestellungsdatenErmittler bestellungService, IBkopService bkopService,
            IEinheitlicherLieferterminAktualisierer einheitlicherLieferterminAktualisierer,
            IDispoBuchenLieferantenBestellungDetails bestellungDetailsDispoBuchen,
            IBestellbriefReportEmailVersender 
            bestellbriefReportEmailVersender)
            : base(mapper)
        {
            // _Erzeuge is given the ArtikelverwaltungFabrik factory method for
            // ILieferantenBestellungMapper in this constructor only.
            _Erzeuge = ArtikelverwaltungFabrik.Erzeuge<ILieferantenBestellungMapper>;
            _DetailsService = detailsService;
            _BilderLader = bilderLader;
            _BestellungService = bestellungService;
            _BkopService = bkopService;
            _EinheitlicherLieferterminAktualisierer = einheitlicherLieferterminAktualisierer;
            _BestellungDetailsDispoBuchen = bestellungDetailsDispoBuchen;
            _BestellbriefReportEmailVersender = bestellbriefReportEmailVersender;


        }

        /// <summary>
        /// Differs from the constructor above by passing a session factory on to the base
        /// constructor.
        /// </summary>
        public LieferantenBestellungImplementation(ILieferantenBestellungMapper mapper,
                                                    ILieferantenBestellungDetailsService detailsService, 
                                                    IDateiLader bilderLader,
                                                    IDbSessionFactory sessionFactory, 
                                                    IBestellungsdatenErmittler bestellungService,
                                                    IBkopService bkopService, 
                                                    IEinheitlicherLieferterminAktualisierer 
                                                      einheitlicherLieferterminAktualisierer, 
                                                    IDispoBuchenLieferantenBestellungDetails bestellungDetailsDispoBuchen,
                                                    IBestellbriefReportEmailVersender reportEmailVersender)
            : base(mapper, sessionFactory)
        {
            _DetailsService = detailsService;
            _BilderLader = bilderLader;
            _BestellungService = bestellungService;
            _BkopService = bkopService;
            _EinheitlicherLieferterminAktualisierer = einheitlicherLieferterminAktualisierer;
            _BestellungDetailsDispoBuchen = bestellungDetailsDispoBuchen;
            _BestellbriefReportEmailVersender = reportEmailVersender;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<LieferantenBestellung> LadeLieferantenBestellungListe(ServerParameter parameter,
            bool alleOffenenBestellungenAnzeigen,
            bool alleAuftragpositionenAnzeigen,
            string lieferantenArtikelNummer,
            string eigeneArtikelNummer,
            DateTime? bearbeitungsDatum, string bestellEigenschaft, 
            string belegnummer,
            string modell, int keySaison)
        {
            // The mapper gets status 0 when all open orders are requested, otherwise 4.
            var status = alleOffenenBestellungenAnzeigen ? 0 : 4;

            // The processing date only filters when not all open orders are shown. Otherwise it is
            // null.
            DateTime? datum = !alleOffenenBestellungenAnzeigen ? bearbeitungsDatum : default(DateTime?);

            var lieferantenArtikelNummerChecked = lieferantenArtikelNummer.PasseAnFuerInSuche();
            var eigeneArtikelNummerChecked = eigeneArtikelNummer.PasseAnFuerInSuche();
            var bestellEigenschaftNummerChecked = bestellEigenschaft.PasseAnFuerInSuche();
            var belegnummerChecked = belegnummer.PasseAnFuerInSuche();
            var modellCheked = modell.PasseAnFuerInSuche();

            // Runs before each use of Mapper in this class.
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.LadeAlleBestellungenFuerFilter(parameter,
                                                         status,
                                                         datum,
                                                         lieferantenArtikelNummerChecked,
                                                         eigeneArtikelNummerChecked,
                                                         bestellEigenschaftNummerChecked,
                                                         alleAuftragpositionenAnzeigen,
                                                         belegnummerChecked, 
                                                         modellCheked, 
                                                         keySaison);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<LieferantenBestellungDetails> LadeLieferantenBestellungDetails(ServerParameter parameter,
            List<int> bestellNummern,
            bool alleAuftragpositionenAnzeigen,
            string lieferantenArtikelNummer,
            string eigeneArtikelNummer,
            string artikelModell)
        {
            var lieferantenArtikelNummerChecked = lieferantenArtikelNummer.PasseAnFuerInSuche();
            var eigeneArtikelNummerChecked = eigeneArtikelNummer.PasseAnFuerInSuche();
            var modell = artikelModell.PasseAnFuerInSuche();

            // Details are loaded through _DetailsService, not through this class's Mapper.
            ObservableCollection<LieferantenBestellungDetails> result = _DetailsService.LadeBestellungDetailsFuerFilter(
                parameter, bestellNummern, alleAuftragpositionenAnzeigen, lieferantenArtikelNummerChecked, 
                eigeneArtikelNummerChecked, modell);

            return result;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SetzeAufBestellt(ServerParameter parameter, List<int> bestellNummern)
        {
            // Any exception is logged under the caller's user id and turned into a FehlerObjekt
            // with a fixed message, so the caller never sees it.
            try
            {
                return _BkopService.SetzeStatusAufBestelltUndDruckDatum(parameter, bestellNummern);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, e.ToString(), parameter.UserId, "IPOS");
                return new FehlerObjekt("Der Auftrag konnte nicht auf Erledigt gesetzt werden.");
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt FuehreBestellungDurch(ServerParameter parameter, List<int> bestellNummern)
        {
            var result = new FehlerObjekt();
            try
            {
                // Errors from both steps are collected in one FehlerObjekt. An exception in either
                // step replaces them with a single fixed message.
                result = _FuehreBestellungDurch(parameter, bestellNummern);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, e.ToString(), parameter.UserId, "IPOS");
                result =  new FehlerObjekt("Der Auftrag konnte nicht erstellt werden.");
            }
            return result;
        }

        /// <summary>
        /// The delivery date update runs first because it removes order numbers from the list used
        /// by the EDI step. The EDI step runs even if the first step reported errors.
        /// </summary>
        private FehlerObjekt _FuehreBestellungDurch(ServerParameter parameter, List<int> bestellNummern)
        {
            var result = new FehlerObjekt();
            result.AddRange(_AktualisiereLiefertermin(parameter, bestellNummern));
            result.AddRange(_BestelleUndErstelleNachricht(parameter, bestellNummern));
            return result;
        }

        private FehlerObjekt _BestelleUndErstelleNachricht(ServerParameter parameter, List<int> bestellNummern)
        {
            // The data ermittler builds the EDI messages itself and returns its own errors.
            var ermittler = _BestellungService.ErmittleBestellungsdaten(parameter, bestellNummern);
            return ermittler.ErstelleEdiNachrichten();
        }

        private FehlerObjekt _AktualisiereLiefertermin(ServerParameter parameter, List<int> bestellNummern)
        {
            var result = _EinheitlicherLieferterminAktualisierer.Aktualisiere(parameter, bestellNummern);

            // The caller's list is changed. Select is lazy, so IndexOf is evaluated again after
            // each removal. Example: list [10,20,30] with keys [20,30] removes index 1 to give
            // [10,30], then IndexOf(30) is 1, leaving [10].
            foreach (int index in result.SchluesselListe.Select(bestellung => bestellNummern.IndexOf(bestellung)))
            {
                bestellNummern.RemoveAt(index);
            }

            return result.Fehler;
        }

        /// <summary>
        /// Blank image names are skipped and leave Bild unchanged. Details sharing an image name
        /// get the same cached byte array.
        /// </summary>
        private void _LadeBild(ServerParameter parameter, LieferantenBestellungDetails details)
        {
            var bildName = details.aaus_bild_name;
            if (string.IsNullOrWhiteSpace(bildName))
            {
                return;
            }
            if (!_PerRequestBilderCache.ContainsKey(bildName))
            {
                _PerRequestBilderCache.Add(new KeyValuePair<string, byte[]>(bildName, _BilderLader.LadeDatei(parameter, bildName)));
            }
            details.Bild = _PerRequestBilderCache[bildName];
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<IList<LieferantenBestellungDetails>> BucheDispoMinusFuerAusgewaehlteAuftraege(ServerParameter serverParameter,
            IList<LieferantenBestellungDetails> bestellungDetails)
        {
            try
            {
                    var fehler = _BestellungDetailsDispoBuchen.BucheDispoMinusFuerAusgewaehlteAuftraege(serverParameter,
                        bestellungDetails);
                    // A null result from the booker also counts as failure and falls back to the
                    // resource message. Both outcomes return the details that were passed in.
                    if (fehler == null || fehler.HatFehler())
                    {
                        return Ergebnis<IList<LieferantenBestellungDetails>>.Fehlschlag(fehler ??
                            new FehlerObjekt(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]),
                            bestellungDetails);
                    }

                    return Ergebnis<IList<LieferantenBestellungDetails>>.Erfolg(bestellungDetails);
             }
            catch (Exception ex)
            {
                // The user id is read null-safely here, so a null serverParameter is still logged
                // with an empty id.
                LogSchreiber.SchreibeException(ex, serverParameter?.UserId ?? string.Empty, "IPOS");
                return Ergebnis<IList<LieferantenBestellungDetails>>.Fehlschlag(ex.Message, bestellungDetails);
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<List<LieferantenBestellung>> LadeLieferantenBestellungenFuer(ServerParameter serverParameter, List<int> bestellnummern)
        {
            try
            {
                _ErstelleBenoetigtenMapper(serverParameter);
                
                var bestellungen = Mapper.LadeBestellungenFuer(serverParameter, bestellnummern);
                // Errors the mapper recorded during loading turn the call into a failure, and the
                // loaded orders are not returned.
                return Mapper.AktuelleFehlermeldungen.HatFehler() ?
                   Ergebnis<List<LieferantenBestellung>>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]))
                   : Ergebnis<List<LieferantenBestellung>>.Erfolg(bestellungen.ToList());
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error, ex.ToString(), serverParameter.UserId, "IPOS");
                return Ergebnis<List<LieferantenBestellung>>.Fehlschlag(
                            new FehlerObjekt(StaticsResourcen.Resourcen["VorgangFehlgeschlagen"]));
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
       public Ergebnis<string> VersendeLieferantenBestellungenEmail(ServerParameter serverParameter, ObservableCollection<LieferantenBestellung> lieferantenBestellungListe, Mkto mkto, bool filialweiseDrucken,
            bool sortierungFilialeArtikel , bool mitfilialAdresse) 
        {
            // The observable collection is copied to a List, and the sender's Ergebnis is returned
            // unchanged.
            return _BestellbriefReportEmailVersender.ErmittleBestellbriefbelegeUndSendePerMailAnLieferanten(serverParameter,
                                                                               lieferantenBestellungListe.ToList(),
                                                                               mkto,
                                                                               filialweiseDrucken,
                                                                               sortierungFilialeArtikel ,
                                                                               mitfilialAdresse);
        }
    }    

    /// <summary>
    /// Turns user wildcard input into a LIKE pattern. Blank input gives null. Other input is
    /// trimmed, * becomes % and ? becomes _. A trailing % is added only if the result does not
    /// already end with % and is shorter than MaxStringLength. Example: " AB*12 " becomes "AB%12",
    /// which has length 5, so it returns "AB%12%".
    /// </summary>
    public class LikeStringParserBase : ILikeStringParser
    {
        public string Execute(string input)
        {
            var result = string.IsNullOrWhiteSpace(input) ? null : input.Trim().Replace("*", "%").Replace("?", "_");

            if (result != null && !result.EndsWith("%") && result.Length < MaxStringLength)
            {
                result += "%";
            }
            return result;
        }

        /// <summary>
        /// Defaults to 0 in the base class, and then no trailing % is ever appended.
        /// </summary>
        public int MaxStringLength { get; set; }
    }

    /// <summary>
    /// With the limit set to 16, input of 16 or more characters after replacement gets no trailing
    /// %.
    /// </summary>
    public class LikeStringParser : LikeStringParserBase
    {
        public LikeStringParser()
        {
            MaxStringLength = 16;
        }
    }
}
