/*
 * Books a list of NosmArtikel as order heads (Bkop) and bookings through one WCF operation,
 * BucheNosmArtikelListe. That operation validates the input, marks every booking quantity as EDI
 * or paper from the Aean records, and splits the articles into an EDI list and a paper list. Each
 * list is then booked either on one supplier's order or grouped per supplier, and further per
 * branch when the Nosm master data asks for one order per branch. For each group an existing order
 * is reused or a new one is created and saved. The chosen order number is written into the shared
 * NosmDispoParameter, and the converted bookings are passed one by one to the dispo service.
 * Working state lives in instance fields that the private steps read and overwrite in sequence, so
 * the steps must run in the order the public method calls them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// WCF service behaviour: the class may run under ASP.NET compatibility when hosted that way,
    /// and exception details are included in faults sent to clients. Normal error reporting goes
    /// through the Ergebnis objects that BucheNosmArtikelListe returns.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class NosmBuchungImplementation : BehandleErgebnisExceptionBasis, INosmBuchungService
    {
        /// <summary>
        /// Books single IBuchung entries. It is used only by _Buche, where the returned
        /// FehlerObjekt decides whether an article counts as not booked.
        /// </summary>
        private readonly IDispoImplementation _DispoImplementation;

        /// <summary>
        /// Turns a group of NosmArtikel plus the current NosmDispoParameter into IBuchung entries.
        /// It is called after the group's order number has been written into that parameter, so the
        /// converter sees the order chosen for that group.
        /// </summary>
        private readonly INosmArtikelWandlerDispoPlus _Positionenwandler;

        /// <summary>
        /// Order-head service: looks up orders by number or by filter, creates and saves new ones,
        /// and updates their EDI/paper marker.
        /// </summary>
        private readonly IBkopService _BkopImplementation;

        private readonly INosmService _NosmImplementation;

        /// <summary>
        /// Source of the Aean records that decide whether a booking quantity is marked as EDI or as
        /// paper.
        /// </summary>
        private readonly IAeanService _AeanImplementation;

        /// <summary>
        /// Produces the per-kind article objects when an article's quantities are split into the
        /// EDI and paper lists.
        /// </summary>
        private readonly IObjektKopierer _ObjektKopierer;

        /// <summary>
        /// Taken from the caller in each run by _PruefeUebernehmeEingangsparameter and passed to
        /// every service call after that.
        /// </summary>
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Shared working parameter. Its Auftragsnummer is overwritten each time an order is chosen
        /// or created, so the converter and later lookups see the most recent order number.
        /// </summary>
        private NosmDispoParameter _NosmDispoParameter;

        /// <summary>
        /// Full input list. The EDI and paper lists below are rebuilt from it on each run and hold
        /// only articles with quantities of that kind.
        /// </summary>
        private IList<NosmArtikel> _ListeNosmArtikel;

        private IList<NosmArtikel> _ListeNosmArtikelEdi;

        private IList<NosmArtikel> _ListeNosmArtikelPdf;

        /// <summary>
        /// Distinct supplier keys in the order that grouping and booking walk them: key 0 first,
        /// then each key in the order it first appears among the articles.
        /// </summary>
        private IList<int> _ListeAlleKeyliefs;

        /// <summary>
        /// Nosm master entries for the collected supplier keys. Starts empty and is replaced only
        /// when the lookup returns a collection.
        /// </summary>
        private IList<Nosm> _AlleNosmLieferanten;

        /// <summary>
        /// Set to true only in the constructor and cleared once the first group has had its chance
        /// to reuse an existing order. On later calls to the same instance it stays false.
        /// </summary>
        private bool _BenutzeErsteAuftragsnummer;

        /// <summary>
        /// Key 0 is the supplier key of the general Nosm entry, which is consulted when a supplier
        /// has no active per-branch entry of its own.
        /// </summary>
        private readonly int _NosmlieferantKeyNn;

        private readonly IWinWaResourcenManager _WinWaResourcenManager;

        /// <summary>
        /// Prefix for generated order numbers: cut to 20 characters when the caller's number is
        /// read, and to 17 characters when a number is generated.
        /// </summary>
        private string _AuftragsnummerSubstringString;

        /// <summary>
        /// Suffix counter. It is set to 1 and incremented before each use, so the first generated
        /// number ends in _02.
        /// </summary>
        private int _AuftragsnummerSubstringNumber;

        /// <summary>
        /// True when the caller's order number is not an integer; new orders then get generated
        /// numbers instead of numbers from the order service. Once set, it is never set back to
        /// false on this instance.
        /// </summary>
        private bool _AuftragsNrKundenEingabe;

        /// <summary>
        /// Wires the concrete implementations for WCF hosting, which creates service instances
        /// through a parameterless constructor.
        /// </summary>
        public NosmBuchungImplementation()
            : this(
                new DispoImplementation(), new NosmArtikelWandlerDispoPlus(),
                new ElvoNex.Implementationen.Buchungen.BkopImplementation(), new NosmImplementation(), new AeanImplementation(), new ObjektKopierer())
        {
        }

        /// <summary>
        /// Takes the collaborators for injection, while the resource manager is always created
        /// here. The first-order flag starts true, so the first group of the first run may reuse an
        /// existing order.
        /// </summary>
        public NosmBuchungImplementation(IDispoImplementation dispoImplementation, INosmArtikelWandlerDispoPlus positionenwandler, IBkopService bkopImplementation, INosmService nosmImplementation, IAeanService aeanImplementation, IObjektKopierer objektKopierer)
        {
            _DispoImplementation = dispoImplementation;
            _Positionenwandler = positionenwandler;
            _BkopImplementation = bkopImplementation;
            _NosmImplementation = nosmImplementation;
            _AeanImplementation = aeanImplementation;
            _ObjektKopierer = objektKopierer;
            _AlleNosmLieferanten = new List<Nosm>();
            _BenutzeErsteAuftragsnummer = true;
            _NosmlieferantKeyNn = 0;
            _WinWaResourcenManager = new WinWaResourcenManager();
        }

        /// <summary>
        /// Caller impersonation is allowed for this operation but not required.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<IList<NosmArtikel>> BucheNosmArtikelListe(ServerParameter serverParameter, IList<NosmArtikel> listeNosmArtikel, NosmDispoParameter nosmDispoParameter)
        {
            try
            {
                // The culture is set first so that every resource text read below, including
                // validation messages, uses the caller's language. A null parameter passes an
                // empty language.
                _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter == null ? string.Empty : serverParameter.Sprache);
                // Throws ErgebnisFehler for missing input; the catch below turns that into a
                // failed result.
                _PruefeUebernehmeEingangsparameter(serverParameter, listeNosmArtikel, nosmDispoParameter);
                // Must run after validation because it reads the stored NosmDispoParameter.
                _PruefeUndVerarbeiteAuftragsnummer();
                // Supplier keys and Nosm entries must be present before grouping and before any
                // per-branch decision.
                _HoleAlleKeyliefsUndNosmlieferanten();
                // Marks every quantity and fills the EDI and paper lists that both booking paths
                // read.
                _SetzeEigenschaftArtEdiFuerJedeArtikelInGroessenebene();

                // The supplier check runs over the whole input list, not over the split lists, so
                // an input with mixed suppliers sends both the EDI and the paper list down the
                // multi-supplier path.
                return _BearbeiteFehlermeldung(_GibtEsMehrAlsEinenLieferanten() ?
                    _BucheDisposFuerMehrereLieferanten() : _BucheAlleDisposFuerEinenLieferanten());
            }
            catch (Exception ex)
            {
                // Every exception becomes a typed failed result here. This includes the validation
                // ErgebnisFehler and the unexpected-error exception raised for an order without a
                // number.
                return _BehandleTypedException<IList<NosmArtikel>>(serverParameter, ex);
            }
        }

        /// <summary>
        /// Returns a successful result unchanged. On failure it puts the localized "could not be
        /// booked" text and two line breaks before the collected messages, and keeps the not-booked
        /// articles, or an empty list when the content is null.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _BearbeiteFehlermeldung(Ergebnis<IList<NosmArtikel>> ergebnis)
        {
            if (ergebnis.Erfolgreich())
            {
                return ergebnis;
            }

            string fehlermeldung = _WinWaResourcenManager["FolgendeArtikelnkoenntenNichtGebuchtWerden"];
            fehlermeldung += "\n\n" + ergebnis.Fehler.Anzeigetext();

            return Ergebnis<IList<NosmArtikel>>.Fehlschlag(new FehlerObjekt(fehlermeldung), ergebnis.Inhalt ?? new List<NosmArtikel>());
        }

        /// <summary>
        /// Single-supplier path: books the EDI list and then the paper list separately, because a
        /// reused order must carry the same EDI kind. Errors and not-booked articles of both passes
        /// are merged; on success the content is an empty list.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _BucheAlleDisposFuerEinenLieferanten()
        {
            var fehlerobj = new FehlerObjekt();
            var nichtGebuchteArtikel = new List<NosmArtikel>();
            if (_ListeNosmArtikelEdi.Any())
            {
                Ergebnis<IList<NosmArtikel>> ergebnissEdi = _BucheAlleDisposFuerEinenLieferant(_ListeNosmArtikelEdi);
                if (ergebnissEdi.Fehlerhaft())
                {
                    fehlerobj.AddRange(ergebnissEdi.Fehler);
                    if (ergebnissEdi.Inhalt != null && ergebnissEdi.Inhalt.Any())
                    {
                        nichtGebuchteArtikel.AddRange(ergebnissEdi.Inhalt);
                    }
                }
            }

            // The paper pass always follows the EDI pass, which matters because both passes share
            // the first-order flag.
            if (_ListeNosmArtikelPdf.Any())
            {
                Ergebnis<IList<NosmArtikel>> ergebnissPdf = _BucheAlleDisposFuerEinenLieferant(_ListeNosmArtikelPdf);
                if (ergebnissPdf.Fehlerhaft())
                {
                    fehlerobj.AddRange(ergebnissPdf.Fehler);
                    if (ergebnissPdf.Inhalt != null && ergebnissPdf.Inhalt.Any())
                    {
                        nichtGebuchteArtikel.AddRange(ergebnissPdf.Inhalt);
                    }
                }
            }

            if (fehlerobj.HatFehler())
            {
                return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehlerobj, nichtGebuchteArtikel);
            }

            return Ergebnis<IList<NosmArtikel>>.Erfolg(new List<NosmArtikel>());
        }

        /// <summary>
        /// Books one list whose articles share a booking supplier. The EDI kind is read from the
        /// first quantity of the first article; that value stands for the whole list because the
        /// split gave each list quantities of one kind only.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _BucheAlleDisposFuerEinenLieferant(IList<NosmArtikel> nosmArtikelListe)
        {
            byte artEdi = nosmArtikelListe[0].Buchungsmengen[0].EdiArtikel;
            int keyLief = nosmArtikelListe[0].ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant);
            bool sollProFilialeEinAuftragErzeugtWerden = _SollProFilialeEinAuftragErzeugtWerden(keyLief);
            // Per-branch orders apply only when at least two articles are spread over at least two
            // branches; otherwise the whole list is booked on one order below.
            if (sollProFilialeEinAuftragErzeugtWerden && nosmArtikelListe.Count > 1)
            {
                List<int> listeAlleFilialen = _HoleAlleFilialenAusDerNosmartikelliste(nosmArtikelListe);
                if (listeAlleFilialen.Count > 1)
                {
                    // Example: articles in branches 3, 3 and 8 give the groups [a1, a2] and [a3],
                    // each booked on its own order.
                    IEnumerable<List<NosmArtikel>> gruppierteNosmArtikelNachFilialen = _TrenneDieArtikellisteNachFiliale(listeAlleFilialen, nosmArtikelListe);
                    var fehlerobj = new FehlerObjekt();
                    var nichtGebuchteArtikel = new List<NosmArtikel>();
                    foreach (var nosmArtikelFiliale in gruppierteNosmArtikelNachFilialen)
                    {
                        bool neueBkopErzeugen = false;
                        // Once the first-order flag is cleared, every further branch group gets a
                        // new order.
                        if (!_BenutzeErsteAuftragsnummer)
                        {
                            neueBkopErzeugen = true;
                        }
                        else
                        {
                            // With NeueAuftragsnummerErzeugen, the order named by the caller's
                            // number is fetched. Otherwise the first order of this supplier with
                            // bkop_statusWE 0 and the same EDI kind is used.
                            Bkop angelegterBkop = _NosmDispoParameter.NeueAuftragsnummerErzeugen ? _BkopImplementation.HoleBkopFuer(_ServerParameter, _NosmDispoParameter.Auftragsnummer) : _HoleOffenenAuftragFuerEinenLieferantenUndArtEdi(keyLief, artEdi);
                            if (angelegterBkop == null)
                            {
                                neueBkopErzeugen = true;
                            }
                            else
                            {
                                // An order of another supplier, or one already marked with the
                                // other EDI kind, cannot take these bookings, so a new order is
                                // made. An order with no kind yet is claimed by writing this kind
                                // into it.
                                if (angelegterBkop.bkop_key_lief != keyLief)
                                {
                                    neueBkopErzeugen = true;
                                }
                                else
                                {
                                    if (angelegterBkop.bkop_art_edi == null)
                                    {
                                        _BkopImplementation.AktualisiereArtEdiPdf(_ServerParameter, angelegterBkop.bkop_bestnr, artEdi);
                                    }
                                    else if (angelegterBkop.bkop_art_edi != artEdi)
                                    {
                                        neueBkopErzeugen = true;
                                    }
                                }

                                // The found order's number is copied even when a new order
                                // follows; in that case the new order's number overwrites it
                                // below.
                                _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(angelegterBkop);
                            }

                            _BenutzeErsteAuftragsnummer = false;
                        }

                        if (neueBkopErzeugen)
                        {
                            var bkop = _HoleEinNeueKopf(keyLief, artEdi);
                            if (bkop == null)
                            {
                                continue;
                            }

                            _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(bkop);
                        }

                        // The converter receives only this branch's articles, together with the
                        // parameter that now holds the chosen order number.
                        IList<IBuchung> listeIBuchungsliste = _Positionenwandler.WandleInBuchungDispoPlus(_ServerParameter, nosmArtikelFiliale, _NosmDispoParameter);
                        if (listeIBuchungsliste != null && listeIBuchungsliste.Any())
                        {
                            // Not-booked articles are matched against the whole input list rather
                            // than against the branch group.
                            Ergebnis<IList<NosmArtikel>> ergebnisNichtGebuchteArtikel = _Buche(listeIBuchungsliste, nosmArtikelListe);
                            if (!ergebnisNichtGebuchteArtikel.Erfolgreich())
                            {
                                fehlerobj.AddRange(ergebnisNichtGebuchteArtikel.Fehler);
                                if (ergebnisNichtGebuchteArtikel.Inhalt != null && ergebnisNichtGebuchteArtikel.Inhalt.Any())
                                {
                                    nichtGebuchteArtikel.AddRange(ergebnisNichtGebuchteArtikel.Inhalt);
                                }
                            }
                        }
                    }

                    if (fehlerobj.Fehlermeldungen.Any())
                    {
                        return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehlerobj, nichtGebuchteArtikel);
                    }

                    return Ergebnis<IList<NosmArtikel>>.Erfolg(new List<NosmArtikel>());
                }
            }

            // Single-order path. Unlike the per-branch path, a lookup still happens when the flag
            // is cleared but NeueAuftragsnummerErzeugen is off. For example, a paper pass after an
            // EDI pass can then reuse an order of the paper kind with bkop_statusWE 0.
            bool neueBkopErzeugenNN = false;
            if (!_BenutzeErsteAuftragsnummer && _NosmDispoParameter.NeueAuftragsnummerErzeugen)
            {
                neueBkopErzeugenNN = true;
            }
            else
            {
                Bkop angelegterBkop = _NosmDispoParameter.NeueAuftragsnummerErzeugen ? _BkopImplementation.HoleBkopFuer(_ServerParameter, _NosmDispoParameter.Auftragsnummer) : _HoleOffenenAuftragFuerEinenLieferantenUndArtEdi(keyLief, artEdi);
                if (angelegterBkop == null)
                {
                    neueBkopErzeugenNN = true;
                }
                else
                {
                    if (angelegterBkop.bkop_key_lief != keyLief)
                    {
                        neueBkopErzeugenNN = true;
                    }
                    else
                    {
                        if (angelegterBkop.bkop_art_edi == null)
                        {
                            _BkopImplementation.AktualisiereArtEdiPdf(_ServerParameter, angelegterBkop.bkop_bestnr, artEdi);
                        }
                        else if (angelegterBkop.bkop_art_edi != artEdi)
                        {
                            neueBkopErzeugenNN = true;
                        }
                    }

                    _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(angelegterBkop);
                }

                _BenutzeErsteAuftragsnummer = false;
            }

            if (neueBkopErzeugenNN)
            {
                Bkop bkop = _HoleEinNeueKopf(keyLief, artEdi);
                if (bkop != null)
                {
                    _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(bkop);
                }
            }

            // The whole list goes to the converter, and _Buche's result is returned directly.
            IList<IBuchung> buchungenNN = _Positionenwandler.WandleInBuchungDispoPlus(_ServerParameter, nosmArtikelListe, _NosmDispoParameter);
            if (buchungenNN != null && buchungenNN.Any())
            {
                return _Buche(buchungenNN, nosmArtikelListe);
            }

            // An empty or null conversion is logged and returned as a failure with no article
            // content, so the caller adds no articles for it.
            string fehlermeldungNN = _WinWaResourcenManager["Die_Buchungsliste_ist_nicht_vorhanden"];
            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlermeldungNN, _ServerParameter != null ? _ServerParameter.UserId : string.Empty, "IPOS", null);

            return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehlermeldungNN, null);
        }

        /// <summary>
        /// Every chosen or created order passes through here. Its number becomes the shared
        /// Auftragsnummer, and an order without a number stops the whole run with an
        /// unexpected-error exception.
        /// </summary>
        private void _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(Bkop angelegteBkop)
        {
            _NosmDispoParameter.Auftragsnummer = angelegteBkop.bkop_auftragsnr;
            if (string.IsNullOrEmpty(_NosmDispoParameter.Auftragsnummer))
            {
                throw new ErgebnisUnerwarteterFehler("Auftragsnummer ist leer!");
            }
        }

        /// <summary>
        /// Two equality filters select this supplier's orders with bkop_statusWE 0, and the EDI
        /// kind is matched in memory. Orders whose kind is still null therefore never match here;
        /// only orders fetched by number can be claimed for a kind. Returns null when the service
        /// returns null or nothing matches.
        /// </summary>
        private Bkop _HoleOffenenAuftragFuerEinenLieferantenUndArtEdi(int keyLief, byte artEdi)
        {
            var filterkriterien = new List<Filterkriterium>
                                      {
                                          Filterkriterium.FilterkriteriumFuer(
                                              Filtertyp.Typsicher,
                                              Operator.Gleich,
                                              "bkop_key_lief",
                                              keyLief),
                                          Filterkriterium.FilterkriteriumFuer(
                                              Filtertyp.Typsicher,
                                              Operator.Gleich,
                                              "bkop_statusWE",
                                              0)
                                      };
            ObservableCollection<Bkop> angelegteBkops =
                _BkopImplementation.HoleAlleFuerFilter(_ServerParameter, filterkriterien);
            if (angelegteBkops != null)
            {
                return angelegteBkops.FirstOrDefault(x => x.bkop_art_edi == artEdi);
            }

            return null;
        }

        /// <summary>
        /// Multi-supplier path: the same EDI-then-paper order and result merging as the
        /// single-supplier path, but each list is grouped by supplier and branch before booking.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _BucheDisposFuerMehrereLieferanten()
        {
            var fehler = new FehlerObjekt();
            var nichtGebuchteNosmArtikel = new List<NosmArtikel>();
            if (_ListeNosmArtikelEdi.Any())
            {
                Ergebnis<IList<NosmArtikel>> ergebnisEdi = _BucheDisposFuerMehrereLieferanten(_ListeNosmArtikelEdi);
                if (ergebnisEdi.Fehlerhaft())
                {
                    fehler.AddRange(ergebnisEdi.Fehler);
                    if (ergebnisEdi.Inhalt != null && ergebnisEdi.Inhalt.Any())
                    {
                        nichtGebuchteNosmArtikel.AddRange(ergebnisEdi.Inhalt);
                    }
                }
            }

            if (_ListeNosmArtikelPdf.Any())
            {
                Ergebnis<IList<NosmArtikel>> ergebnisPdf = _BucheDisposFuerMehrereLieferanten(_ListeNosmArtikelPdf);
                if (ergebnisPdf.Fehlerhaft())
                {
                    fehler.AddRange(ergebnisPdf.Fehler);
                    if (ergebnisPdf.Inhalt != null && ergebnisPdf.Inhalt.Any())
                    {
                        nichtGebuchteNosmArtikel.AddRange(ergebnisPdf.Inhalt);
                    }
                }
            }

            if (fehler.HatFehler())
            {
                return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehler, nichtGebuchteNosmArtikel);
            }

            return Ergebnis<IList<NosmArtikel>>.Erfolg(new List<NosmArtikel>());
        }

        /// <summary>
        /// Books one kind's list group by group. Only a group holding the supplier of the list's
        /// first article can reuse an existing order, and only while the first-order flag is set;
        /// every other group gets a new order. Because the flag is shared, a paper pass after a
        /// non-empty EDI pass creates new orders for all its groups.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _BucheDisposFuerMehrereLieferanten(IList<NosmArtikel> listeNosmArtikel)
        {
            var fehlerobj = new FehlerObjekt();
            var nichtGebuchteArtikel = new List<NosmArtikel>();
            List<List<NosmArtikel>> gruppierteNosmArtikelListe = _HoleGruppierteNosmArtikelListe(listeNosmArtikel);
            int ersteKeyLief = listeNosmArtikel[0].ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant);
            byte artEdi = listeNosmArtikel[0].Buchungsmengen[0].EdiArtikel;
            // Each group holds a single supplier, so crossing supplier keys with groups handles
            // each group exactly once, in the order of _ListeAlleKeyliefs.
            foreach (int keyLief in _ListeAlleKeyliefs)
            {
                foreach (List<NosmArtikel> gruppierteNosmArtikel in gruppierteNosmArtikelListe)
                {
                    if (gruppierteNosmArtikel.Any())
                    {
                        List<NosmArtikel> gruppeNosmArtikel = gruppierteNosmArtikel;
                        if (gruppeNosmArtikel.All(x => x.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant) != keyLief))
                        {
                            continue;
                        }

                        bool benutzeVorhandenenOderNeueBkop = false;
                        List<NosmArtikel> ersteGruppe = gruppierteNosmArtikel;
                        if (ersteGruppe.Any(x => x.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant) == ersteKeyLief) && _BenutzeErsteAuftragsnummer)
                        {
                            Bkop angelegterBkop = _NosmDispoParameter.NeueAuftragsnummerErzeugen ? _BkopImplementation.HoleBkopFuer(_ServerParameter, _NosmDispoParameter.Auftragsnummer) : _HoleOffenenAuftragFuerEinenLieferantenUndArtEdi(ersteKeyLief, artEdi);
                            if (angelegterBkop == null)
                            {
                                benutzeVorhandenenOderNeueBkop = true;
                            }
                            else
                            {
                                if (angelegterBkop.bkop_key_lief != ersteKeyLief)
                                {
                                    benutzeVorhandenenOderNeueBkop = true;
                                }
                                else
                                {
                                    if (angelegterBkop.bkop_art_edi == null)
                                    {
                                        _BkopImplementation.AktualisiereArtEdiPdf(_ServerParameter, angelegterBkop.bkop_bestnr, artEdi);
                                    }
                                    else if (angelegterBkop.bkop_art_edi != artEdi)
                                    {
                                        benutzeVorhandenenOderNeueBkop = true;
                                    }
                                }

                                _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(angelegterBkop);
                            }

                            _BenutzeErsteAuftragsnummer = false;
                        }
                        else
                        {
                            benutzeVorhandenenOderNeueBkop = true;
                        }

                        if (benutzeVorhandenenOderNeueBkop)
                        {
                            // The new order's supplier comes from the group's first article, and
                            // every member of the group has that supplier.
                            Bkop bkop = _HoleEinNeueKopf(gruppierteNosmArtikel[0].ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant), artEdi);
                            if (bkop == null)
                            {
                                continue;
                            }

                            _PruefeAuftragsnummerUndUebernehmeInNosmDispoParameter(bkop);
                        }

                        IList<IBuchung> listeIBuchungsliste = _Positionenwandler.WandleInBuchungDispoPlus(_ServerParameter, gruppierteNosmArtikel, _NosmDispoParameter);
                        if (listeIBuchungsliste != null && listeIBuchungsliste.Any())
                        {
                            // Here failures are matched against the group itself.
                            Ergebnis<IList<NosmArtikel>> ergebnisNichtGebuchteArtikel = _Buche(listeIBuchungsliste, gruppierteNosmArtikel);
                            if (!ergebnisNichtGebuchteArtikel.Erfolgreich())
                            {
                                fehlerobj.AddRange(ergebnisNichtGebuchteArtikel.Fehler);
                                if (ergebnisNichtGebuchteArtikel.Inhalt != null && ergebnisNichtGebuchteArtikel.Inhalt.Any())
                                {
                                    nichtGebuchteArtikel.AddRange(ergebnisNichtGebuchteArtikel.Inhalt);
                                }
                            }
                        }
                    }
                }
            }

            if (fehlerobj.Fehlermeldungen.Any())
            {
                return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehlerobj, nichtGebuchteArtikel);
            }

            return Ergebnis<IList<NosmArtikel>>.Erfolg(new List<NosmArtikel>());
        }

        /// <summary>
        /// Books every entry separately, so one failure does not stop the rest. A failed
        /// IBuchungDispoPlus is traced to the article with the same abes_key_agru, abes_key_aaus
        /// and branch of its first position. A failed booking of another type, or one matching no
        /// article, adds neither an error nor an article.
        /// </summary>
        private Ergebnis<IList<NosmArtikel>> _Buche(IEnumerable<IBuchung> buchungen, IList<NosmArtikel> nosmArtikelListe)
        {
            var fehlerObj = new FehlerObjekt();
            var nichtGebuchteArtikel = new List<NosmArtikel>();
            foreach (IBuchung buchung in buchungen)
            {
                FehlerObjekt fehlerobj = _DispoImplementation.BucheDisposEinzeln(buchung);
                if (fehlerobj != null && fehlerobj.HatFehler())
                {
                    var buchungPlus = buchung as IBuchungDispoPlus;
                    if (buchungPlus != null)
                    {
                        NosmArtikel nichtGebuchterArtikel = nosmArtikelListe.FirstOrDefault(x => x.abes_key_agru == buchungPlus.KeyAgru && x.abes_key_aaus == buchungPlus.KeyAaus && x.abes_key_fili == buchungPlus.Positionen[0].KeyFili);
                        if (nichtGebuchterArtikel != null)
                        {
                            nichtGebuchteArtikel.Add(nichtGebuchterArtikel);
                            // The localized template receives the formatted article number, the
                            // branch short name, the branch number and the service's FehlerObjekt.
                            // The text is passed twice to the new FehlerObjekt and is also logged.
                            string fehlermeldung = string.Format(_WinWaResourcenManager["InfoFuerNichtGebuchteArtikeln"], nichtGebuchterArtikel.FormatierteArtikelNr, nichtGebuchterArtikel.fili_kurz, nichtGebuchterArtikel.fili_fili, fehlerobj);
                            fehlerObj.AddRange(new FehlerObjekt(fehlermeldung, fehlermeldung));
                            LogSchreiber.SchreibeLogEintrag(LogLevel.Error, fehlermeldung, _ServerParameter != null ? _ServerParameter.UserId : string.Empty, "IPOS", null);
                        }
                    }
                }
            }

            if (fehlerObj.Fehlermeldungen.Any())
            {
                return Ergebnis<IList<NosmArtikel>>.Fehlschlag(fehlerObj, nichtGebuchteArtikel);
            }

            return Ergebnis<IList<NosmArtikel>>.Erfolg(new List<NosmArtikel>());
        }

        /// <summary>
        /// Builds one group per supplier by walking _ListeAlleKeyliefs, so groups come out in that
        /// key order. An article joins the group that already holds its supplier, or else starts a
        /// new group. Example: A(supplier 5), B(7), C(5) give [A, C] and [B]; the groups are then
        /// split per branch where needed.
        /// </summary>
        private List<List<NosmArtikel>> _HoleGruppierteNosmArtikelListe(IList<NosmArtikel> listeNosmArtikel)
        {
            var gruppierteNosmArtikelListe = new List<List<NosmArtikel>>();
            foreach (int keyLief in _ListeAlleKeyliefs)
            {
                foreach (NosmArtikel nosmArtikel in listeNosmArtikel)
                {
                    if (keyLief != nosmArtikel.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant))
                    {
                        continue;
                    }

                    if (!gruppierteNosmArtikelListe.Any())
                    {
                        gruppierteNosmArtikelListe.Add(new List<NosmArtikel> { nosmArtikel });
                    }
                    else
                    {
                        bool gefunden = false;
                        foreach (List<NosmArtikel> gruppierteNosmArtikelSubliste in gruppierteNosmArtikelListe.ToList())
                        {
                            List<NosmArtikel> gruppierteNosmArtikelSubliste1 = gruppierteNosmArtikelSubliste;
                            bool enthaelt = gruppierteNosmArtikelSubliste1.Any(x => x.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant) == keyLief);
                            if (!enthaelt)
                            {
                                continue;
                            }

                            gruppierteNosmArtikelSubliste.Add(nosmArtikel);
                            gefunden = true;
                            break;
                        }

                        if (!gefunden)
                        {
                            gruppierteNosmArtikelListe.Add(new List<NosmArtikel> { nosmArtikel });
                        }
                    }
                }
            }

            return _ErweitereGruppierteNosmArtikelListeNachGetrennteFilialen(gruppierteNosmArtikelListe, listeNosmArtikel);
        }

        /// <summary>
        /// Keeps a supplier group as it is unless that supplier wants one order per branch and the
        /// group has two or more articles in two or more branches. In that case the group is
        /// replaced by one list per branch. Example: with supplier 5 flagged, [A(branch 1),
        /// C(branch 2)] becomes [A] and [C].
        /// </summary>
        private List<List<NosmArtikel>> _ErweitereGruppierteNosmArtikelListeNachGetrennteFilialen(IReadOnlyCollection<List<NosmArtikel>> gruppierteNosmArtikelListe, IList<NosmArtikel> listeNosmArtikel)
        {
            var gruppiertErweitertNachFilialenListe = new List<List<NosmArtikel>>();
            foreach (int keyLief in _ListeAlleKeyliefs)
            {
                foreach (var nosmArtikelListe in gruppierteNosmArtikelListe)
                {
                    if (!nosmArtikelListe.Any())
                    {
                        continue;
                    }

                    List<NosmArtikel> nosmArtikelListe1 = nosmArtikelListe;
                    if (nosmArtikelListe1.All(x => x.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant) != keyLief))
                    {
                        continue;
                    }

                    bool sollProFilialeEinAuftragErzeugtWerden = _SollProFilialeEinAuftragErzeugtWerden(keyLief);
                    if (!sollProFilialeEinAuftragErzeugtWerden || nosmArtikelListe.Count == 1)
                    {
                        gruppiertErweitertNachFilialenListe.Add(nosmArtikelListe);
                        continue;
                    }

                    List<int> listeAlleFilialen = _HoleAlleFilialenAusDerNosmartikelliste(nosmArtikelListe);
                    if (listeAlleFilialen.Count <= 1)
                    {
                        gruppiertErweitertNachFilialenListe.Add(nosmArtikelListe);
                        continue;
                    }

                    IEnumerable<List<NosmArtikel>> nosmArtikelProFiliale = _TrenneDieArtikellisteNachFiliale(listeAlleFilialen, nosmArtikelListe);
                    gruppiertErweitertNachFilialenListe.AddRange(nosmArtikelProFiliale);
                }
            }

            return gruppiertErweitertNachFilialenListe;
        }

        /// <summary>
        /// There are two ways to a new order. With a caller-entered non-numeric number, suffixes
        /// are generated until the service finds no order with that number, and the head is built
        /// locally. Otherwise the order service creates the head for the supplier and distribution
        /// key, and the EDI kind is set afterwards. Overrides are applied next and the head is
        /// saved; a failed creation or save yields an empty Bkop.
        /// </summary>
        private Bkop _HoleEinNeueKopf(int keylief, byte artEdiPdf)
        {
            Bkop neuerKopf;
            if (_AuftragsNrKundenEingabe)
            {
                string neueAuftragsnr;
                Bkop existiertNochNicht;
                // Each attempt advances the shared counter, so a number found taken is also
                // skipped for the rest of the run.
                do
                {
                    neueAuftragsnr = _HoleNeueAuftragsnummer();
                    existiertNochNicht = _BkopImplementation.HoleBkopFuer(_ServerParameter, neueAuftragsnr);
                } while (existiertNochNicht != null);

                neuerKopf = _ErstelleNeueBkop(keylief, neueAuftragsnr, artEdiPdf);
            }
            else
            {
                neuerKopf = _BkopImplementation.ErstelleNeuenAuftrag(_ServerParameter, keylief, _NosmDispoParameter.BkopVerteilschluessel);
                if (neuerKopf == null)
                {
                    return new Bkop();
                }

                neuerKopf.bkop_art_edi = artEdiPdf;
            }

            _UebernehmeParameter(neuerKopf);

            FehlerObjekt ergebnisspeichern = _BkopImplementation.Speichere(_ServerParameter, neuerKopf);
            if (ergebnisspeichern == null || ergebnisspeichern.HatFehler())
            {
                return new Bkop();
            }

            return neuerKopf;
        }

        /// <summary>
        /// Example: with the prefix "ORDER-A" and a counter of 1, the counter becomes 2 and the
        /// result is "ORDER-A_02". Cutting the prefix to 17 characters, which also changes the
        /// stored field, keeps results at 20 characters while the counter has two digits; from 100
        /// onward the suffix has three digits.
        /// </summary>
        private string _HoleNeueAuftragsnummer()
        {
            _AuftragsnummerSubstringNumber++;
            string number = _AuftragsnummerSubstringNumber.ToString();
            number = number.PadLeft(2, '0');

            if (_AuftragsnummerSubstringString.Length > 17)
            {
                _AuftragsnummerSubstringString = _AuftragsnummerSubstringString.Substring(0, 17);
            }

            return _AuftragsnummerSubstringString + "_" + number;
        }

        /// <summary>
        /// Builds an unsaved head with status Neu and the current time; the caller saves it. The
        /// Bestelleigenschaft and Disposaison set here are applied again by _UebernehmeParameter
        /// when they are not null.
        /// </summary>
        private Bkop _ErstelleNeueBkop(int keyLief, string auftragsnummer, byte artEdiPdf)
        {
            var neuerBkop = new Bkop
                                {
                                    bkop_bestart = 1,
                                    bkop_bestellt = DatumsBereitsteller.Jetzt(),
                                    bkop_statusbest = (byte)BkopStatusbest.Neu,
                                    bkop_statuswe = (byte)BkopStatuswe.Offen,
                                    bkop_key_lief = keyLief,
                                    bkop_beig = _NosmDispoParameter.BkopBestelleigenschaft,
                                    bkop_key_saison = _NosmDispoParameter.BkopDisposaison,
                                    bkop_auftragsnr = auftragsnummer,
                                    bkop_key_vert = _NosmDispoParameter.BkopVerteilschluessel,
                                    bkop_art_edi = artEdiPdf,
                                    Status = ElementStatus.Neu
                                };
            return neuerBkop;
        }

        /// <summary>
        /// Copies only non-null values, so a null parameter leaves the order's existing value, for
        /// example one filled in by the order service, unchanged.
        /// </summary>
        private void _UebernehmeParameter(Bkop bkop)
        {
            if (_NosmDispoParameter.Bemerkung != null)
            {
                bkop.bkop_memo = _NosmDispoParameter.Bemerkung;
            }

            if (_NosmDispoParameter.BkopBestelleigenschaft != null)
            {
                bkop.bkop_beig = _NosmDispoParameter.BkopBestelleigenschaft;
            }

            if (_NosmDispoParameter.BkopDisposaison != null)
            {
                bkop.bkop_key_saison = _NosmDispoParameter.BkopDisposaison;
            }

            if (_NosmDispoParameter.BkopEmpfangsfiliale != null)
            {
                bkop.bkop_key_fili_lieferort = _NosmDispoParameter.BkopEmpfangsfiliale;
            }
        }

        /// <summary>
        /// A numeric order number leaves the generator off, so new orders take their numbers from
        /// the order service. Any other text becomes the generator prefix; a 25-character text, for
        /// example, is cut to its first 20 characters.
        /// </summary>
        private void _PruefeUndVerarbeiteAuftragsnummer()
        {
            string auftragsnr = _NosmDispoParameter.Auftragsnummer;
            if (string.IsNullOrEmpty(auftragsnr))
            {
                return;
            }

            int auftragsnummerZahl;
            // paesultIsString holds the TryParse result, which is true for integer text.
            bool paesultIsString = int.TryParse(auftragsnr, out auftragsnummerZahl);
            if (!paesultIsString)
            {
                _AuftragsnummerSubstringString = auftragsnr.Length > 20 ? auftragsnr.Substring(0, 20) : auftragsnr;
                _AuftragsnummerSubstringNumber = 1;
                _AuftragsNrKundenEingabe = true;
            }
        }

        /// <summary>
        /// True when any article's booking supplier differs from the first article's. Example:
        /// suppliers 5, 5, 7 give true; 5, 5 give false.
        /// </summary>
        private bool _GibtEsMehrAlsEinenLieferanten()
        {
            if (!_ListeNosmArtikel.Any())
            {
                return false;
            }

            int ersteKeyLief = _ListeNosmArtikel[0].ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant);

            return _ListeNosmArtikel.Any(x => x.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant) != ersteKeyLief);
        }

        /// <summary>
        /// The order of the checks decides which message the caller sees: server parameter, then
        /// order number, then articles. The fields are written only after all checks pass, so a
        /// rejected call leaves the previous call's values in place.
        /// </summary>
        private void _PruefeUebernehmeEingangsparameter(ServerParameter serverParameter, IList<NosmArtikel> listeNosmArtikel, NosmDispoParameter nosmDispoParameter)
        {
            if (serverParameter == null)
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["ServerParameterNichtGesetzt"]);
            }

            if (nosmDispoParameter == null || string.IsNullOrEmpty(nosmDispoParameter.Auftragsnummer))
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["Die_Auftragsnummer_darf_nicht_leer_sein"]);
            }

            if (listeNosmArtikel == null || !listeNosmArtikel.Any())
            {
                throw new ErgebnisFehler(_WinWaResourcenManager["EsWurdenKeineArtikelGefunden"]);
            }

            _ServerParameter = serverParameter;
            _NosmDispoParameter = nosmDispoParameter;
            _ListeNosmArtikel = listeNosmArtikel;
        }

        private void _HoleAlleKeyliefsUndNosmlieferanten()
        {
            //Mit keylief 0 für den Nosmlieferanten starten
            _ListeAlleKeyliefs = new List<int> { _NosmlieferantKeyNn };

            // Adds each distinct booking supplier in first-appearance order. Example: suppliers 7,
            // 5, 7 give [0, 7, 5].
            foreach (NosmArtikel nosmArtikel in _ListeNosmArtikel)
            {
                int keyLief = nosmArtikel.ErmittleKeyLiefFuerBuchung(_NosmDispoParameter.BevorzugteLieferant);
                if (_ListeAlleKeyliefs.All(x => x != keyLief))
                {
                    _ListeAlleKeyliefs.Add(keyLief);
                }
            }

            _HoleAlleNosmLieferanten();
        }

        /// <summary>
        /// One SelectIn query loads the Nosm entries for all collected keys, including key 0 for
        /// the general entry.
        /// </summary>
        private void _HoleAlleNosmLieferanten()
        {
            var filterliste = Filterkriterium.FilterkriterienFuer(Filtertyp.Typsicher, Operator.SelectIn,
                "nosm_key_lief", _ListeAlleKeyliefs.ToArray());
            ObservableCollection<Nosm> alleNosmLieferanten = _NosmImplementation.HoleAlleFuerFilter(_ServerParameter, filterliste);
            if (alleNosmLieferanten != null)
            {
                _AlleNosmLieferanten = alleNosmLieferanten;
            }
        }

        /// <summary>
        /// The supplier's own active entry with the per-branch flag wins; otherwise the general
        /// entry under key 0 decides. An inactive or unflagged own entry does not block the general
        /// entry, and having no entries at all means no per-branch orders.
        /// </summary>
        private bool _SollProFilialeEinAuftragErzeugtWerden(int keyLief)
        {
            if (_AlleNosmLieferanten == null || !_AlleNosmLieferanten.Any())
            {
                return false;
            }

            Nosm eintragImStamm = _AlleNosmLieferanten.FirstOrDefault(x => x.nosm_key_lief == keyLief && x.nosm_aktiv && x.nosm_pro_filiale_ein_auftrag);
            if (eintragImStamm != null)
            {
                return true;
            }

            eintragImStamm = _AlleNosmLieferanten.FirstOrDefault(x => x.nosm_key_lief == _NosmlieferantKeyNn && x.nosm_aktiv && x.nosm_pro_filiale_ein_auftrag);
            return eintragImStamm != null;
        }

        /// <summary>
        /// Returns the distinct branches in first-appearance order. The list must not be empty,
        /// because the first article's branch is read by index.
        /// </summary>
        private List<int> _HoleAlleFilialenAusDerNosmartikelliste(IList<NosmArtikel> listeNosmArtikel)
        {
            var listeAlleFilialen = new List<int> { listeNosmArtikel[0].abes_key_fili };
            foreach (NosmArtikel nosmArtikel in listeNosmArtikel)
            {
                if (!listeAlleFilialen.Any(x => x.Equals(nosmArtikel.abes_key_fili)))
                {
                    listeAlleFilialen.Add(nosmArtikel.abes_key_fili);
                }
            }

            return listeAlleFilialen;
        }

        /// <summary>
        /// Returns one list per branch, in the order of the given branch keys, each holding that
        /// branch's articles in input order.
        /// </summary>
        private IEnumerable<List<NosmArtikel>> _TrenneDieArtikellisteNachFiliale(IEnumerable<int> listeAlleFilialen, IList<NosmArtikel> listeNosmArtikel)
        {
            var nosmArtikelProFiliale = new List<List<NosmArtikel>>();
            foreach (int filiKey in listeAlleFilialen)
            {
                foreach (NosmArtikel nosmArtikel in listeNosmArtikel)
                {
                    if (filiKey != nosmArtikel.abes_key_fili)
                    {
                        continue;
                    }

                    if (!nosmArtikelProFiliale.Any())
                    {
                        nosmArtikelProFiliale.Add(new List<NosmArtikel> { nosmArtikel });
                    }
                    else
                    {
                        bool gefunden = false;
                        foreach (var nosmArtikelJeFiliale in nosmArtikelProFiliale.ToList())
                        {
                            bool enthaeltFiliale = nosmArtikelJeFiliale.Any(x => x.abes_key_fili == filiKey);
                            if (!enthaeltFiliale)
                            {
                                continue;
                            }

                            nosmArtikelJeFiliale.Add(nosmArtikel);
                            gefunden = true;
                            break;
                        }

                        if (!gefunden)
                        {
                            nosmArtikelProFiliale.Add(new List<NosmArtikel> { nosmArtikel });
                        }
                    }
                }
            }

            return nosmArtikelProFiliale;
        }

        /// <summary>
        /// Loads the Aean records with a supplier for every distinct article group in the input. A
        /// quantity gets 2 (the EDI list) when a record matches its article group, abes_key_aaus
        /// and position reference; otherwise it gets 1 (the paper list).
        /// </summary>
        private void _SetzeEigenschaftArtEdiFuerJedeArtikelInGroessenebene()
        {
            int[] keyarguList =
                _ListeNosmArtikel.Select(x => x.abes_key_agru).Distinct().ToArray();
            var words = new List<Filterkriterium>
                            {
                                Filterkriterium.FilterkriteriumFuer(
                                    Filtertyp.Typsicher,
                                    Operator.SelectIn,
                                    "aean_key_agru",
                                    keyarguList),
                                Filterkriterium.FilterkriteriumFuer(
                                    Filtertyp.Typsicher,
                                    Operator.IstNichtNull,
                                    "aean_key_lief",
                                    null)
                            };

            ObservableCollection<Aean> aeanliste =
                _AeanImplementation.HoleAlleFuerFilter(_ServerParameter, words);

            if (aeanliste == null)
            {
                // A null lookup stops the run, and BucheNosmArtikelListe reports it as a failed
                // result.
                throw new Exception("Fehler in NosmBuchungImplementation - _SetzeEigenschaftArtEdiFuerJedeArtikelInGroessenebene. aeanliste ist null");
            }

            foreach (NosmArtikel nosmArtikel in _ListeNosmArtikel)
            {
                int keyAgru = nosmArtikel.abes_key_agru;
                byte keyAaus = nosmArtikel.abes_key_aaus;
                foreach (NosmBuchungsmenge buchungsmenge in nosmArtikel.Buchungsmengen)
                {
                    // Shortcut for article groups that have no Aean record with a supplier at all.
                    if (aeanliste.All(x => x.aean_key_agru != keyAgru))
                    {
                        buchungsmenge.EdiArtikel = 1;
                        continue;
                    }

                    bool gefunden = aeanliste.Any(
                        x => x.aean_key_agru == keyAgru && x.aean_key_aaus == keyAaus && x.aean_pos_ref == buchungsmenge.PosRef);
                    if (gefunden)
                    {
                        buchungsmenge.EdiArtikel = 2;
                    }
                    else
                    {
                        buchungsmenge.EdiArtikel = 1;
                    }
                }
            }

            // The split depends on the markers, so it runs only after every quantity has been
            // marked.
            _TrenneDieArtikellisteNachAuftragsartEdiOderPapiere();
        }

        /// <summary>
        /// Splits each article by marker: quantities marked 2 go to an EDI object and those marked
        /// 1 to a paper object, so an article with both kinds appears in both lists with disjoint
        /// quantities. Any other marker throws, and articles without a quantity list are skipped.
        /// </summary>
        private void _TrenneDieArtikellisteNachAuftragsartEdiOderPapiere()
        {
            _ListeNosmArtikelEdi = new List<NosmArtikel>();
            _ListeNosmArtikelPdf = new List<NosmArtikel>();

            foreach (NosmArtikel attributInfo in _ListeNosmArtikel)
            {
                if (attributInfo.Buchungsmengen == null)
                {
                    continue;
                }

                var nosmBuchungsmengenEdi = new List<NosmBuchungsmenge>();
                var nosmBuchungsmengenPapier = new List<NosmBuchungsmenge>();
                foreach (NosmBuchungsmenge groessenebene in attributInfo.Buchungsmengen)
                {
                    if (groessenebene.EdiArtikel == 2)
                    {
                        nosmBuchungsmengenEdi.Add(groessenebene);
                    }
                    else if (groessenebene.EdiArtikel == 1)
                    {
                        nosmBuchungsmengenPapier.Add(groessenebene);
                    }
                    else
                    {
                        throw new Exception("Fehler in NosmBuchungImplementation - _TrenneDieArtikellisteNachAuftragsartEdiOderPapiere. AuftragsArtEnum nicht korrekt gesetzt.");
                    }
                }

                if (nosmBuchungsmengenEdi.Any())
                {
                    // Only an object returned by the copier is used; a null result drops that part
                    // of the article from booking.
                    NosmArtikel artikelMitEdiBuchungsmengen = _ObjektKopierer.KopiereObjekt(attributInfo);
                    if (artikelMitEdiBuchungsmengen != null)
                    {
                        artikelMitEdiBuchungsmengen.Buchungsmengen = nosmBuchungsmengenEdi;
                        _ListeNosmArtikelEdi.Add(artikelMitEdiBuchungsmengen);
                    }
                }

                if (nosmBuchungsmengenPapier.Any())
                {
                    NosmArtikel artikelMitPdfBuchungsmengen = _ObjektKopierer.KopiereObjekt(attributInfo);
                    if (artikelMitPdfBuchungsmengen != null)
                    {
                        artikelMitPdfBuchungsmengen.Buchungsmengen = nosmBuchungsmengenPapier;
                        _ListeNosmArtikelPdf.Add(artikelMitPdfBuchungsmengen);
                    }
                }
            }
        }
    }
}
