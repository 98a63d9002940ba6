/*
 * Turns a set of Brie input rows for one article group key into purchase prices (Arek) and
 * per-branch sales prices (Arvk). It then thins out prices that repeat across sizes or branches
 * and passes the remaining purchase/sales pairs to the price-tier setter. Initialisiere must run
 * before ErzeugePreise, since it loads the branches, the largest size per size range, the home
 * currency, the calculation calculator and the calculation mode used while building prices. Prices
 * are built into _Einkaufspreise and _Verkaufspreise, and the pruning steps then work on the
 * public Einkaufpreise and Verkaufpreise, which at first refer to those same list objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    public class AutoBridgePreiseErzeuger : IAutoBridgePreiseErzeuger
    {
        /// <summary>
        /// Written as arek_key_aaus and arvk_key_aaus into every price this class creates.
        /// </summary>
        private const int _KeyAaus = 1;
        /// <summary>
        /// Branch key of the default branch. Every sales price created for another branch key gets
        /// a companion at this key, and the pruning steps compare branch prices against key 0.
        /// </summary>
        private const int _StandardFiliKey = 0;
        /// <summary>
        /// Grouping key for input rows whose branch number is missing, 0 or 1; such rows are
        /// treated as branch number 0. Because the groups are ordered descending, this group is
        /// processed before any branch number below 999.
        /// </summary>
        private static readonly decimal _Filiale0GruppierungsKey = 999;

        /// <summary>
        /// Working list of purchase prices built per ErzeugePreise call; it is the object first
        /// exposed through Einkaufpreise.
        /// </summary>
        private IList<Arek> _Einkaufspreise;
        /// <summary>
        /// Working list of sales prices; some pruning code reads it directly, which works because
        /// Verkaufpreise refers to this same list when pruning starts.
        /// </summary>
        private IList<Arvk> _Verkaufspreise;
        private readonly IGrpsService _GrpsService;
        private readonly IFiliService _FiliService;
        private readonly IMansService _MansService;
        private readonly IKalkulationsBerechnerErmittler _KalkulationsBerechnerErmittler;
        /// <summary>
        /// Resolved in Initialisiere; computes markups from purchase and target prices, and target
        /// prices from a calculation.
        /// </summary>
        private IKalkulationsBerechner _KalkulationsBerechner;
        private readonly IKalkulationsErmittler _KalkulationsErmittler;
        private readonly IKalkulationSucher _KalkulationSucher;
        private readonly IOptiService _OptiService;
        private readonly IObjektKopierer _ObjektKopierer;
        private readonly IPreislagenSetzer _PreislagenSetzer;
        /// <summary>
        /// Per size range, the entry with the largest size; its grps_pos_ref is the top position
        /// every price list is extended to.
        /// </summary>
        private IList<Grps> _GroessteGroesseProGroessenGang;
        private IList<Fili> _Filialen;
        private string _HausWaehrung;
        /// <summary>
        /// Read from option 26 in Initialisiere and handed to the calculation searcher before each
        /// search.
        /// </summary>
        private KalkulationsBerechnungsart _KalkulationsBerechnungsart;
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Result purchase prices. The pruning steps replace this list rather than clear it, so
        /// callers must read it after ErzeugePreise.
        /// </summary>
        public IList<Arek> Einkaufpreise { get; private set; }

        /// <summary>
        /// Result sales prices, replaced in the same way as Einkaufpreise.
        /// </summary>
        public IList<Arvk> Verkaufpreise { get; private set; }

        /// <summary>
        /// Wires the concrete service implementations; the other constructor lets each one be
        /// substituted.
        /// </summary>
        public AutoBridgePreiseErzeuger() : this(new GrpsImplementation(), new FiliImplementation(), new MansImplementation(), 
            new KalkulationsBerechnerErmittler(), new KalkulationSucher(), new OptiImplementation(), new KalkulationsErmittler(), new ObjektKopierer(), new PreislagenSetzer())
        {
        }

        public AutoBridgePreiseErzeuger(IGrpsService grpsService, IFiliService filiService, IMansService mansService,
            IKalkulationsBerechnerErmittler kalkulationsBerechnerErmittler, IKalkulationSucher kalkulationSucher, IOptiService optiService,
            IKalkulationsErmittler kalkulationsErmittler, IObjektKopierer objektKopierer, IPreislagenSetzer preislagenSetzer)
        {
            _GrpsService = grpsService;
            _FiliService = filiService;
            _MansService = mansService;
            _KalkulationsBerechnerErmittler = kalkulationsBerechnerErmittler;
            _KalkulationSucher = kalkulationSucher;
            _KalkulationsErmittler = kalkulationsErmittler;
            _OptiService = optiService;
            _ObjektKopierer = objektKopierer;
            _PreislagenSetzer = preislagenSetzer;
        }

        public void Initialisiere(ServerParameter serverParameter)
        {
            // Loads every branch and delegates to the overload below.
            var filialen = _FiliService.HoleAlle(serverParameter);
            Initialisiere(serverParameter, filialen);
        }

        public void Initialisiere(ServerParameter serverParameter, IList<Fili> filialen)
        {
            _ServerParameter = serverParameter;
            _Filialen = filialen;
            _GroessteGroesseProGroessenGang = _GrpsService.HoleGroessteGroessePerGroessenGang(serverParameter);
            _ErmittleHauswaehrung(serverParameter);
            // The resolver must be initialised with the server parameters and a data access object
            // before ErmittleKalkulationsBerechnerMit is called on it below.
            _KalkulationsBerechnerErmittler.InitialisiereKalkulationsBerechnerErmittler(serverParameter,
                DatenzugriffFabrik.Erzeuge<IDbZugriff>());
            _KalkulationsBerechner = _KalkulationsBerechnerErmittler.ErmittleKalkulationsBerechnerMit(serverParameter);
            _KalkulationsBerechnungsart = (KalkulationsBerechnungsart)_OptiService.HoleIntWert(serverParameter, 26);
        }

        private void _ErmittleHauswaehrung(ServerParameter serverParameter)
        {
            // Looks up the client master data whose mans_mandant equals the current client and
            // takes the first match.
            var mans = _MansService.HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.SqlFilter, Operator.Gleich, "mans_mandant", serverParameter.Mandant)).FirstOrDefault();

            // Missing client data or a blank currency both abort with ErgebnisFehler, so
            // Initialisiere never completes without a home currency; every purchase price is
            // stamped with it at rate 1.0.
            if (mans == null)
            {
                throw new ErgebnisFehler("Keine Mandanten-Stammdaten gepflegt.");
            }
            _HausWaehrung = mans.mans_hauswaer;
            if (string.IsNullOrWhiteSpace(_HausWaehrung))
            {
                throw new ErgebnisFehler("Keine Hauswährung hinterlegt.");
            }
        }

        /// <returns>Gibt true zurück, wenn alles ok ist, false in allen anderen Fällen.</returns>
        public bool ErzeugePreise(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze)
        {
            // Both result lists are reset first, so a call that throws leaves empty lists rather
            // than prices from a previous call.
            _ServerParameter = serverParameter;
            Einkaufpreise = new List<Arek>();
            Verkaufpreise = new List<Arvk>();

            // The order matters: the pruning step reads the built and gap-filled lists through the
            // public properties, and the tier setter pairs whatever survives pruning.
            var einkaufsPreise = _ErzeugeEinkaufspreise(serverParameter, keyAgru, brieDatenSaetze);
            var verkaufsPreise = _ErzeugeVerkaufspreise(serverParameter, keyAgru, brieDatenSaetze);
            // Gives every branch key a sales price at every pos ref any branch has, so the
            // branch-by-branch comparisons during pruning find a counterpart at each position.
            verkaufsPreise = _ErgaenzeVerkaufsPreiseUmFehlendePosRefs(verkaufsPreise);

            _EntferneNichtBenoetigtePreise(einkaufsPreise, verkaufsPreise);
            _SetzePreislagen();

            // True only when at least one purchase and one sales price survive pruning.
            return Einkaufpreise.Any() && Verkaufpreise.Any();
        }

        private void _SetzePreislagen()
        {
            // Pairs each purchase price with every sales price at the same pos ref, giving one
            // pair per branch; a purchase price without a matching sales price produces no pair.
            var preisPositionen = new ObservableCollection<PreisPosition>();
            foreach (var ek in Einkaufpreise)
            {
                foreach (var vk in Verkaufpreise.Where(x => x.arvk_pos_ref == ek.arek_pos_ref))
                {
                    preisPositionen.Add(new PreisPosition
                    {
                        Ek = ek,
                        Vk = vk
                    });
                }
            }
            _PreislagenSetzer.SetzePreislagenIn(_ServerParameter, preisPositionen);
        }

        private IList<Arek> _ErzeugeEinkaufspreise(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze)
        {
            // Empty input yields an empty purchase list.
            if (!brieDatenSaetze.Any())
            {
                return new List<Arek>();
            }

            // A pos ref may appear in several rows (for example one per branch), but all of them
            // must carry the same gross and net purchase price, because only one purchase price
            // per pos ref is created.
            if (_SindUnterschiedlicheEkPreiseBeiGleicherPosRefVorhanden(brieDatenSaetze))
            {
                throw new ArgumentException("Es dürfen keine unterschiedlichen EK-Preise für die gleiche PosRef vorhanden sein");
            }

            _Einkaufspreise = new List<Arek>();
            // The first row's size range decides the top pos ref for the whole input.
            var groesstePosRefVonGg = _ErmittleGroesstePosRefVonGg(brieDatenSaetze.First());

            _FuegeEinkaufspreiseHinzu(serverParameter, keyAgru, brieDatenSaetze, groesstePosRefVonGg);
            return _Einkaufspreise;
        }

        private byte _ErmittleGroesstePosRefVonGg(Brie brieSatz)
        {
            // Compares size range names case-insensitively via ToUpper; an unknown size range
            // aborts with a plain Exception. Example: a row size range "abc" matches the table
            // entry "ABC" and yields that entry's grps_pos_ref.
            var grpsSatz = _GroessteGroesseProGroessenGang.FirstOrDefault(x => x.grps_gg.ToUpper() == brieSatz.brie_gg.ToUpper());
            if (grpsSatz == null)
            {
                throw new Exception($"Größengang '{brieSatz.brie_gg}' nicht in Größengang-Tabelle gefunden.");
            }
            return grpsSatz.grps_pos_ref;
        }

        private bool _SindUnterschiedlicheEkPreiseBeiGleicherPosRefVorhanden(IEnumerable<Brie> brieDatenSaetze)
        {
            // Anonymous types compare by value, so Distinct collapses equal (gross, net) pairs.
            // Example: pos ref 3 with rows (10, 8) and (10, 8) gives one pair and passes; rows
            // (10, 8) and (10, 9) give two pairs, and the method returns true.
            var preiseNachPosRef = brieDatenSaetze.GroupBy(x => new { x.brie_pos_ref });
            var preisDtoNachPosRef = preiseNachPosRef.Select(preise => preise.Select(x => new { x.brie_ek_brutto, x.brie_ek_netto }).Distinct());
            return preisDtoNachPosRef.Any(preisProPosRef => preisProPosRef.Count() > 1);
        }

        private IList<Arvk> _ErzeugeVerkaufspreise(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze)
        {
            _Verkaufspreise = new List<Arvk>();
            // Sales prices use the same top pos ref as the purchase prices, again taken from the
            // first row.
            var groesstePosRefVonGg = _ErmittleGroesstePosRefVonGg(brieDatenSaetze.First());

            _FuegeVerkaufspreiseHinzu(serverParameter, keyAgru, brieDatenSaetze, groesstePosRefVonGg);
            return _Verkaufspreise;
        }

        private void _FuegeEinkaufspreiseHinzu(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze, byte groesstePosRefGg)
        {
            // Rows are visited by ascending pos ref, and only the first row per pos ref creates a
            // price; the earlier check guarantees the skipped rows carry the same amounts.
            foreach (var brie in brieDatenSaetze.OrderBy(x => x.brie_pos_ref))
            {
                if (!_Einkaufspreise.Any(x => x.arek_pos_ref == brie.brie_pos_ref && x.arek_key_agru == keyAgru))
                {
                    var ekPreis = _ErzeugeEinkaufspreis(serverParameter, keyAgru, brie);
                    _Einkaufspreise.Add(ekPreis);
                }
            }
            // Afterwards the highest purchase price is moved to the size range's top pos ref if no
            // price sits there.
            _ErmittleEinkaufspreisFuerHoechstePosRef(groesstePosRefGg, keyAgru);
        }

        private void _EntferneNichtBenoetigtePreise(IList<Arek> einkaufsPreise, IList<Arvk> verkaufsPreise)
        {
            // Exposes the built lists through the public properties; most helpers below read and
            // replace these properties rather than the parameters.
            Einkaufpreise = einkaufsPreise;
            Verkaufpreise = verkaufsPreise;
            var anzahlZutreffenderFilialen = 0;

            // Runs before the branch list is taken, so branches whose prices all equal key 0's no
            // longer count as branches below.
            _LoescheFilialpreiseDieKomplettIdentischZurFili0Sind();

            var fililiste = verkaufsPreise.Select(x => x.arvk_key_fili).OrderByDescending(y => y).Distinct().ToList();

            // Purchase prices collapsed to one copy per supplier/gross/net combination, each
            // placed at the highest pos ref of its group.
            var eindeutigeEkPreisliste = _ErstelleEindeutigeEkPreisliste();

            //Einmal über alle Filialen laufen und checken, ob für alle Filialen und für alle EK-Preise immer der gleiche Preis gesetzt ist.
            //Wenn ja, dann ist das eine Filiale 0 Preisliste und Filialen können gelöscht werden.
            anzahlZutreffenderFilialen = 0;

            // A branch counts as uniform when all its sales prices share one current/target amount
            // pair.
            foreach (var fili in fililiste)
            {
                var eindeutigeVkPreisliste = _ErstelleEindeutigeVkPreislisteFuer(fili);
                
                if (eindeutigeVkPreisliste.Count == 1)
                {
                    anzahlZutreffenderFilialen += 1;
                }
            }

            // Uniform sales prices in every branch and a single purchase price: only the prices at
            // the highest purchase pos ref are kept. Example: 20.00 purchase and 49.95 sales at
            // every size leave one purchase price, plus one sales price per branch, at the top pos
            // ref.
            if (anzahlZutreffenderFilialen == fililiste.Count && eindeutigeEkPreisliste.Count == 1)
            {
                _PreiseNurFuerMaxPosRef(einkaufsPreise, verkaufsPreise);
                return;
            }
            
            else if (anzahlZutreffenderFilialen == fililiste.Count && eindeutigeEkPreisliste.Count > 1)
            {
                // Uniform sales prices but several purchase prices: the collapsed purchase list
                // becomes the result, and only the sales prices at its pos refs are kept, so each
                // purchase price step keeps its sales prices.
                _FiltereVkPreiseAufEkPosRefs(eindeutigeEkPreisliste, verkaufsPreise);
                Einkaufpreise = eindeutigeEkPreisliste;
                return;
            }
            else
            {
                // Reached when some branch has more than one distinct sales price, or when no
                // purchase price exists. With several branch keys, the pruning across branches
                // runs per pos ref.
                if (fililiste.Count != 1 && anzahlZutreffenderFilialen != fililiste.Count)
                {
                    _FiltereVkPreise(fililiste);
                }
            }
            // With a single branch key, the sales prices are collapsed by amount instead.
            if (fililiste.Count == 1)
            {
                _PreiseNurFili0Bereinigen();
            }
            // Purchase prices left without any sales price at their pos ref are dropped last.
            _LoescheEksOhneVk();
        }

        private void _LoescheFilialpreiseDieKomplettIdentischZurFili0Sind()
        {
            // Branch keys are taken from the current sales list; key 0 serves as the reference.
            var fililiste = Verkaufpreise.Select(x => x.arvk_key_fili).OrderByDescending(y => y).Distinct().ToList();
            var fili0Preise = Verkaufpreise.Where(x => x.arvk_key_fili == 0);
            var preiseDieZuLoeschenSind = new List<Arvk>();
            // A branch is removed only if every one of its sales prices has a key-0 price at the
            // same pos ref with equal current and target amounts; a single difference keeps all of
            // its prices. Example: branch prices 50 and 55 at pos refs 4 and 8, against key-0
            // prices 50 and 55 there, are all removed; a 52 at pos ref 4 keeps both.
            foreach (var fili in fililiste.Where(x => x > 0))
            {
                var preisListeZuLoeschen = new List<Arvk>();
                var filipreise = _Verkaufspreise.Where(x => x.arvk_key_fili == fili).ToList();
                foreach (var vk in filipreise)
                {
                    var vk0 = fili0Preise.FirstOrDefault(x => x.arvk_pos_ref == vk.arvk_pos_ref);
                    if (vk0 != null && _SindDieVkPreisePreiseGleich(vk0, vk))

                    {
                        preisListeZuLoeschen.Add(vk);
                    }
                }

                if (preisListeZuLoeschen.Count == filipreise.Count)
                {
                    preiseDieZuLoeschenSind.AddRange(preisListeZuLoeschen);
                }
            }

            // Deletion waits until after the loops, because the queries above enumerate the same
            // list.
            _LoescheNichtmehrBenoetigteVkPreise(preiseDieZuLoeschenSind);
        }

        private void _PreiseNurFili0Bereinigen()
        {
            // Groups the remaining sales prices by current and target amount and keeps one copy
            // per group at its highest pos ref, regardless of branch key. Example: 50 at pos refs
            // 1 to 3 and 55 at 4 to 6 become copies at 3 and 6.
            var vkPreiseBereinigt = Verkaufpreise.GroupBy(x => new { x.arvk_vk_akt, x.arvk_vk_soll }).Select(y => _KopiereVkPreisUndSetzePosRef(y.First(), y.Max(z => z.arvk_pos_ref))).ToList();
            Verkaufpreise = vkPreiseBereinigt;
        }

        private void _LoescheEksOhneVk()
        {
            var vkPosRefs = Verkaufpreise.Select(x => x.arvk_pos_ref).Distinct();
            // With no sales prices at all, the purchase prices are left unchanged.
            if (vkPosRefs != null && vkPosRefs.Any())
            {
                var ekLoeschListe = new List<Arek>();
                foreach (var ek in Einkaufpreise)
                {
                    // FirstOrDefault yields 0 when no sales price has this pos ref, which marks
                    // the purchase price for removal.
                    if (vkPosRefs.FirstOrDefault(x => x == ek.arek_pos_ref) == 0)
                    {
                        ekLoeschListe.Add(ek);
                    }
                }

                // Removal happens after the scan, because Einkaufpreise is enumerated above.
                foreach (var ek in ekLoeschListe)
                {
                    Einkaufpreise.Remove(ek);
                }

            }
        }

        private bool _SindDieVkPreisePreiseGleich(Arvk p1, Arvk p2)
        {
            // Two sales prices count as equal when their current and target amounts match; the
            // reduced price, markup and all other fields are ignored.
            return p1.arvk_vk_akt == p2.arvk_vk_akt && p1.arvk_vk_soll == p2.arvk_vk_soll;
        }

        /// <summary>
        /// For each pos ref below the highest purchase pos ref, removes the prices of all branches,
        /// key 0 included, when every branch agrees with key 0 there. It then drops branch prices
        /// that merely repeat key 0 via _EntferneNichtmehrBenoetigteFilialpreise.
        /// </summary>
        private void _FiltereVkPreise(List<int> fililiste)
        {
            //Nur beim letzten mal in der verschachtelten loop löschen. Ansonsten lesendes Löschen in verschachtelten Collections.
            var maxPosRef = Einkaufpreise.Max(x => x.arek_pos_ref);
            var preiseDieZuLoeschenSind = new List<Arvk>();
            // Pos refs are walked from high to low; each one needs a key-0 price, which serves as
            // the reference.
            foreach (var posref in Verkaufpreise.Where(x => x.arvk_pos_ref < maxPosRef).Select(z => z.arvk_pos_ref).OrderByDescending(y => y).Distinct())
            {
                var anzahlGleichePreise = 0;
                var fili0 = Verkaufpreise.First(x => x.arvk_pos_ref == posref && x.arvk_key_fili == 0);

                // A branch above 0 agrees at this pos ref when it has no price there, or when its
                // price equals the key-0 price and also equals its own next higher price. Example:
                // key 0 at 50 and branch 7 at 50, with 50 at branch 7's next pos ref, agrees; with
                // 55 at that next pos ref, the loop continues without counting branch 7.
                foreach (var fili in fililiste.Where(x => x > 0))
                {
                    var filiPreis = _ErmittelFilialPreisFuerGroesse(posref, fili);

                    if (filiPreis == null || _SindDieVkPreisePreiseGleich(filiPreis, fili0))
                    {
                        if (filiPreis != null)
                        {
                            var preiseDerNaechstenPosRefs = _ErmittelPreiseDerNaestenPosRefs(posref, fili);
                            if (preiseDerNaechstenPosRefs != null)
                            {
                                var vkNaechsten = preiseDerNaechstenPosRefs.First();

                                if (!_SindDieVkPreisePreiseGleich(filiPreis, vkNaechsten))
                                {
                                    continue;
                                }
                            }
                        }
                        anzahlGleichePreise++;
                    }
                }

                // fililiste also holds key 0, hence the minus one: only when every other branch
                // agreed are the prices of all branches at this pos ref queued.
                if (anzahlGleichePreise == fililiste.Count - 1)
                {
                    preiseDieZuLoeschenSind.AddRange(_HolePreiseDieZuLoeschenSind(fililiste, posref));
                }
            }

            _LoescheNichtmehrBenoetigteVkPreise(preiseDieZuLoeschenSind);
            // Runs after the deferred removal, so it sees the reduced list.
            _EntferneNichtmehrBenoetigteFilialpreise(fililiste, maxPosRef);
        }

        /// <summary>
        /// For each key-0 sales price, collects the branch prices at the same pos ref that equal it
        /// and either have no higher price of their own or a next higher price that also equals it.
        /// They are removed only when every branch above 0 qualifies, and the key-0 price itself
        /// stays.
        /// </summary>
        private void _EntferneNichtmehrBenoetigteFilialpreise(List<int> fililiste, byte maxPosRef)
        {
            var anzfililiste = fililiste.Count(x => x > 0);

            var vkListeZuLoeschen = new List<Arvk>();
            var vkListe = new List<Arvk>();

            foreach (var vk0 in Verkaufpreise.Where(x => x.arvk_key_fili == 0))
            {
                // The buffer is reused for each key-0 price; AddRange below takes its entries
                // before the next Clear.
                vkListe.Clear();
                foreach (var fili in fililiste.Where(x => x > 0))
                {
                    // First expects each branch to have a price at each key-0 pos ref; the gap
                    // filling in ErzeugePreise gives every branch a price at every pos ref used by
                    // any branch.
                    var vk = Verkaufpreise.First(x => x.arvk_pos_ref == vk0.arvk_pos_ref && x.arvk_key_fili == fili);

                    if (_SindDieVkPreisePreiseGleich(vk, vk0))
                    {
                        var nachfolgendepreise = _ErmittelPreiseDerNaestenPosRefs(vk0.arvk_pos_ref, fili);
                        if (nachfolgendepreise != null && nachfolgendepreise.Any())
                        {
                            var erstepreis = nachfolgendepreise.OrderBy(x => x.arvk_pos_ref).First();

                            if (_SindDieVkPreisePreiseGleich(erstepreis, vk))
                            {
                                vkListe.Add(vk);
                            }
                        }
                        else
                        {
                            vkListe.Add(vk);
                        }
                    }
                }
                if (vkListe.Count == anzfililiste)
                {
                    vkListeZuLoeschen.AddRange(vkListe);
                }
            }

            if (!vkListeZuLoeschen.Any())
            {
                return;
            }
            var anzahlGGs = vkListeZuLoeschen.Select(x => x.arvk_pos_ref).Distinct();
            var gesamtanzahlGGs = Verkaufpreise.Select(x => x.arvk_pos_ref).Distinct().Count();
            // When the only pos ref to clear is the top one and other pos refs exist, nothing is
            // removed, so the branches keep their price at the top position. Example: with pos
            // refs 4 and 8 present, and only the branch prices at 8 qualifying, all are kept.
            if (anzahlGGs.Count() == 1 && gesamtanzahlGGs > 1 && anzahlGGs.First() == maxPosRef)
            {
                return;
            }

            _LoescheNichtmehrBenoetigteVkPreise(vkListeZuLoeschen);
        }

        private void _LoescheNichtmehrBenoetigteVkPreise(List<Arvk> vkloeschliste)
        {
            foreach (var vk in vkloeschliste)
            {
                // Removal is by the object held in the list, so the queued entries must be the
                // list's own objects, not copies.
                Verkaufpreise.Remove(vk);
            }
        }

        private List<Arvk> _HolePreiseDieZuLoeschenSind(List<int> fililiste, byte posref)
        {
            var _preiseDieZuLoeschenSind = new List<Arvk>();
            // Includes key 0, unlike the branch loops that skip it.
            foreach (var fili in fililiste)
            {
                var preis = _ErmittelFilialPreisFuerGroesse(posref, fili);
                if (preis != null)
                {
                    _preiseDieZuLoeschenSind.Add(preis);
                }
            }

            return _preiseDieZuLoeschenSind;
        }

        private IList<Arvk> _ErmittelPreiseDerNaestenPosRefs(byte posref, int fili)
        {
            // The branch's prices above posref in ascending order; an empty list, never null, when
            // there are none.
            var preise = Verkaufpreise.Where(x => x.arvk_pos_ref > posref && x.arvk_key_fili == fili).OrderBy(y => y.arvk_pos_ref);
            return preise.ToList();
        }

        private Arvk _ErmittelFilialPreisFuerGroesse(byte posref, int fili)
        {
            // Null when the branch has no price at this pos ref.
            var preis = Verkaufpreise.FirstOrDefault(x => x.arvk_pos_ref == posref && x.arvk_key_fili == fili);
            return preis;
        }

        private void _FiltereVkPreiseAufEkPosRefs(IList<Arek> einkaufsPreise, IList<Arvk> verkaufsPreise)
        {
            // Builds a fresh sales list following the order of the collapsed purchase list.
            Verkaufpreise = new List<Arvk>();
            foreach (var posref in einkaufsPreise.Select(x => x.arek_pos_ref))
            {
                Verkaufpreise.AddRange(verkaufsPreise.Where(x => x.arvk_pos_ref == posref));
            }
        }

        private void _PreiseNurFuerMaxPosRef(IList<Arek> einkaufsPreise, IList<Arvk> verkaufsPreise)
        {
            // Keeps only the purchase and sales prices at the highest purchase pos ref.
            var maxposref = einkaufsPreise.Max(x => x.arek_pos_ref);
            Verkaufpreise = verkaufsPreise.Where(x => x.arvk_pos_ref == maxposref).ToList();
            Einkaufpreise = einkaufsPreise.Where(x => x.arek_pos_ref == maxposref).ToList();
        }

        private List<Arvk> _ErstelleEindeutigeVkPreislisteFuer(int fili)
        {
            // Used only to count the distinct current/target pairs of one branch; the copies it
            // creates are not kept. Example: branch prices 50, 50 and 55 give two entries, so the
            // branch does not count as uniform.
            var eindeutigeVkPreisliste = Verkaufpreise
                .Where(p => p.arvk_key_fili == fili)
                .GroupBy(x => new { x.arvk_vk_akt, x.arvk_vk_soll })
                .Select(y => _KopiereVkPreisUndSetzePosRef(y.First(), y.Max(z => z.arvk_pos_ref))).ToList();
            return eindeutigeVkPreisliste;
        }

        /// <summary>
        /// Each copy takes the first purchase price of its group and is placed at that group's
        /// highest pos ref. Example: 20.00 at pos refs 1 to 4 and 22.00 at 5 to 8 give two copies,
        /// at 4 and 8.
        /// </summary>
        private List<Arek> _ErstelleEindeutigeEkPreisliste()
        {
            //Gruppieren auf EK-Lieferant, Brutto, Netto
            var eindeutigeEkPreisliste = Einkaufpreise.GroupBy(x => new { x.arek_ek_lief, x.arek_brutto, x.arek_netto })
                .Select(y => _KopiereEkPreisUndSetzePosRef(y.First(), y.Max(z => z.arek_pos_ref))).ToList();
            return eindeutigeEkPreisliste;
        }

        /// <summary>
        /// Makes every branch key carry a sales price at every pos ref that any branch key has, and
        /// returns the same list object it was given.
        /// </summary>
        private IList<Arvk> _ErgaenzeVerkaufsPreiseUmFehlendePosRefs(IList<Arvk> verkaufsPreise)
        {
            var fililiste = verkaufsPreise.Select(x => x.arvk_key_fili).Distinct().ToList();
            var preiseHinzuzufuegen = new List<Arvk>();

            foreach (var posref in verkaufsPreise.Select(x => x.arvk_pos_ref).Distinct())
            {
                var anzahl = verkaufsPreise.Count(x => x.arvk_pos_ref == posref);
                // A pos ref with fewer prices than branch keys lacks some branch. Each missing
                // branch gets a copy of its own price at the nearest higher pos ref, or at the
                // nearest lower one when that lookup yields 0. Example: branch 5 has prices at 2
                // and 6 while key 0 also has 4, so branch 5 gets its pos ref 6 price copied and
                // relabelled to 4.
                if (anzahl != fililiste.Count)
                {
                    foreach (var fili in fililiste)
                    {

                        if (!_GibtEsSchonEinenVkPreisFuerDieseFilialeUndPosRef(verkaufsPreise, fili, posref))
                        {
                            var anfangsindex = verkaufsPreise.Where(x => x.arvk_key_fili == fili).Select(y => y.arvk_pos_ref).OrderByDescending(z => z).ToList();
                            var filiPosRef = anfangsindex.Where(x => x > posref).OrderByDescending(y => y).Min(y => y);
                            if (filiPosRef == 0)
                            {
                                filiPosRef = anfangsindex.Where(x => x < posref).OrderByDescending(y => y).Max(y => y);
                            }

                            // When no pos ref is found either way, the branch stays without a
                            // price there.
                            if (filiPosRef != 0)
                            {
                                var preis = verkaufsPreise.First(x => x.arvk_key_fili == fili && x.arvk_pos_ref == filiPosRef);

                                preiseHinzuzufuegen.Add(_KopiereVkPreisUndSetzePosRef(preis, posref));
                            }
                        }
                    }
                }
            }

            // New prices are collected and appended after the loops, because the loops enumerate
            // verkaufsPreise.
            if (preiseHinzuzufuegen.Any())
            {
                verkaufsPreise.AddRange(preiseHinzuzufuegen);
            }

            return verkaufsPreise;
        }

        private bool _GibtEsSchonEinenVkPreisFuerDieseFilialeUndPosRef(IList<Arvk> verkaufsPreise, int fili, byte posref)
        {
            return null != verkaufsPreise.FirstOrDefault(x => x.arvk_key_fili == fili && x.arvk_pos_ref == posref);
        }

        private void _ErmittleEinkaufspreisFuerHoechstePosRef(byte groesstePosRefGg, int keyAgru)
        {
            // When no purchase price sits at the size range's top pos ref, the one with the
            // highest pos ref is relabelled in place rather than copied. Example: prices at pos
            // refs 1 to 5 with a top pos ref of 8: the pos ref 5 price becomes pos ref 8, and pos
            // ref 5 then has no price.
            if (_Einkaufspreise.Any(x => x.arek_pos_ref == groesstePosRefGg && x.arek_key_agru == keyAgru))
            {
                return;
            }
            var ekDerhoechstenPosRef = _Einkaufspreise.Where(x => x.arek_key_agru == keyAgru).OrderByDescending(x => x.arek_pos_ref).First();
            ekDerhoechstenPosRef.arek_pos_ref = groesstePosRefGg;
        }

        private void _FuegeVerkaufspreiseHinzu(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieDatenSaetze,
            byte groesstePosRefGg)
        {
            // Group key is the row's branch number, or the 999 key for rows with none, 0 or 1.
            var preiseNachFilialen = brieDatenSaetze.GroupBy(x => x.brie_filiale.HasValue && x.brie_filiale.Value != 0 && x.brie_filiale.Value != 1 ? x.brie_filiale.Value : _Filiale0GruppierungsKey)
                .OrderByDescending(x => x.Key).ToList();
            foreach (var preiseProFiliale in preiseNachFilialen)
            {
                var filiFili = preiseProFiliale.Key == _Filiale0GruppierungsKey ? 0 : (int)preiseProFiliale.Key;
                // Group keys are branch numbers (fili_fili), while the prices store the branch's
                // fili_key_fili; an unknown branch number aborts with ArgumentException.
                var filiale = _Filialen.FirstOrDefault(f => f.fili_fili == filiFili);
                if (filiale == null)
                {
                    throw new ArgumentException(string.Format(StaticsResourcen.Resourcen["FehlerBrieKeineFiliale"], filiFili));
                }

                var filiKey = filiale.fili_key_fili;
                _ErzeugeUndFuegeVerkaufspreiseHinzu(serverParameter, brieDatenSaetze, keyAgru, preiseProFiliale, filiKey, groesstePosRefGg);
            }
            // Runs after all branches are built, so each branch key gets a price at the top pos
            // ref.
            _VerschiebePreiseAufMaxPosRef(keyAgru, groesstePosRefGg);
        }

        private void _VerschiebePreiseAufMaxPosRef(int keyAgru, byte groesstePosRefGg)
        {
            var filialKeys = _Verkaufspreise.Select(x => x.arvk_key_fili).Distinct().OrderByDescending(y => y);
            foreach (var filiKey in filialKeys)
            {
                _ErmittleVerkaufspreisFuerHoechstePosRef(groesstePosRefGg, filiKey, keyAgru);
            }
        }

        private void _ErzeugeUndFuegeVerkaufspreiseHinzu(ServerParameter serverParameter, IEnumerable<Brie> brieDatenSaetze, int keyAgru, IEnumerable<Brie> preiseProFiliale, int filiKey, byte groesstePosRefGg)
        {
            foreach (var preis in preiseProFiliale.OrderBy(x => x.brie_pos_ref))
            {
                var posRef = preis.brie_pos_ref;
                // Only the first row per branch key and pos ref creates a price.
                if (!_IstVkPreisBereitsVorhanden(keyAgru, filiKey, posRef))
                {
                    var vkPreis = _ErzeugeVerkaufspreis(serverParameter, keyAgru, filiKey, preis, posRef);
                    _Verkaufspreise.Add(vkPreis);
                    // A price for any other branch key also makes sure the default key has a price
                    // at that pos ref, so key 0 covers every pos ref any branch uses.
                    if (filiKey != _StandardFiliKey && !_IstVkPreisBereitsVorhanden(keyAgru, _StandardFiliKey, posRef))
                    {
                        vkPreis = _ErzeugeVerkaufspreis(serverParameter, keyAgru, _StandardFiliKey, preis, posRef);
                        vkPreis = _VkPreisFuerFiliale0Ermitteln(posRef, vkPreis);
                        _Verkaufspreise.Add(vkPreis);
                    }
                }
            }
        }

        /// <summary>
        /// The companion default price takes the amounts of key 0's nearest lower pos ref with the
        /// same valid-from date, relabelled to posRef; only when no such price exists does it keep
        /// the branch row's amounts. Example: key 0 has 50 at pos ref 2 and 55 at 4, so a branch
        /// row at 5 gives key 0 a copy of 55 at 5.
        /// </summary>
        private Arvk _VkPreisFuerFiliale0Ermitteln(byte posRef, Arvk vkPreis)
        {
            var preisAusDerVorherigenPosRef = _Verkaufspreise.Where(x => x.arvk_key_fili == _StandardFiliKey && x.arvk_pos_ref < posRef && x.arvk_ab == vkPreis.arvk_ab).OrderByDescending(y => y.arvk_pos_ref);
            if (preisAusDerVorherigenPosRef != null && preisAusDerVorherigenPosRef.Any())
            {
                vkPreis = _KopiereVkPreisUndSetzePosRef(preisAusDerVorherigenPosRef.First(), posRef);
            }
            return vkPreis;
        }

        private bool _IstVkPreisBereitsVorhanden(int keyAgru, int filiKey, byte posRef)
        {
            // Matches group key, pos ref and branch key together.
            return _Verkaufspreise.Any(x => x.arvk_key_agru == keyAgru && x.arvk_pos_ref == posRef && x.arvk_key_fili == filiKey);
        }

        private void _ErmittleVerkaufspreisFuerHoechstePosRef(byte groesstePosRefGg, int filiKey, decimal? keyAgru)
        {

            // Same in-place relabelling as for purchase prices, done separately for each branch
            // key.
            if (_Verkaufspreise.Any(x => x.arvk_pos_ref == groesstePosRefGg && x.arvk_key_fili == filiKey && x.arvk_key_agru == keyAgru))
            {
                return;
            }
            var preisDerhoechstenPosRef = _Verkaufspreise.Where(x => x.arvk_key_fili == filiKey && x.arvk_key_agru == keyAgru).OrderByDescending(x => x.arvk_pos_ref).First();
            preisDerhoechstenPosRef.arvk_pos_ref = groesstePosRefGg;
        }

        private Arvk _KopiereVkPreisUndSetzePosRef(Arvk zuKopierenderPreis, byte posRef)
        {
            // Relabels the copier's result rather than the passed price, unlike the in-place
            // relabelling done for the top position.
            var preis = _ObjektKopierer.KopiereObjekt(zuKopierenderPreis);
            preis.arvk_pos_ref = posRef;
            return preis;
        }

        private Arek _KopiereEkPreisUndSetzePosRef(Arek zuKopierenderPreis, byte posRef)
        {
            // Purchase-price counterpart of the sales copy above.
            var preis = _ObjektKopierer.KopiereObjekt(zuKopierenderPreis);
            preis.arek_pos_ref = posRef;
            return preis;
        }

        private Arek _ErzeugeEinkaufspreis(ServerParameter serverParameter, int keyAgru, Brie preis)
        {
            // Net falls back to gross when missing, and the supplier purchase price is set to the
            // gross price; the price is valid from today without time, in home currency at rate
            // 1.0.
            var arek = new Arek()
            {
                arek_mandant = serverParameter.Mandant,
                arek_brutto = preis.brie_ek_brutto,
                arek_netto = preis.brie_ek_netto.HasValue ? preis.brie_ek_netto.Value : preis.brie_ek_brutto,
                arek_ek_lief = preis.brie_ek_brutto,
                arek_aktiv = true,
                arek_key_agru = keyAgru,
                arek_key_aaus = _KeyAaus,
                arek_pos_ref = preis.brie_pos_ref,
                arek_ab = DatumsHelper.JetztOhneUhrzeit(),
                arek_ek_waer = _HausWaehrung,
                arek_kurs = (decimal)1.0,
                Status = ElementStatus.Neu
            };
            return arek;
        }

        private Arvk _ErzeugeVerkaufspreis(ServerParameter serverParameter, int keyAgru, int filiKey, Brie preis, byte posRef)
        {
            // A missing target price counts as 0 and triggers the calculation lookup below.
            var vkSoll = preis.brie_vk_soll.HasValue ? preis.brie_vk_soll.Value : 0;
            var ekBrutto = preis.brie_ek_brutto;
            var ekNetto = preis.brie_ek_netto.HasValue ? preis.brie_ek_netto.Value : preis.brie_ek_brutto;
            var aufschlag = (decimal)0.0;
            if (vkSoll == 0)//kein VK-Soll im Datensatz hinterlegt
            {
                vkSoll = _ErmittleAufschlagUndVkSoll(serverParameter, preis, ekBrutto, ekNetto, vkSoll, ref aufschlag);
            }

            // A markup still at 0 here, because the target came from the row or no calculation
            // applied, is computed back from the purchase and target prices.
            if (aufschlag == 0)
            {
                aufschlag = Math.Round(_KalkulationsBerechner.BerechneKalkulation(ekNetto, ekBrutto, vkSoll), 2); //Runden auf 2-Stellen. Sonst rundet die Prozedur PalmsLageraufschlag ab (Originallogik Palms)
            }

            // With a reduced price, the current and evaluation prices take it, and arvk_vk_redu
            // keeps it only when it differs from the target. Example: target 50 and reduced 40
            // give current 40 and redu 40; reduced 50 gives current 50 and redu 0; no reduced
            // price gives current 50 and redu 0.
            var arvk = new Arvk
            {
                arvk_ab = DatumsHelper.JetztOhneUhrzeit(),
                arvk_aktiv = true,
                arvk_key_fili = filiKey,
                arvk_key_agru = keyAgru,
                arvk_key_aaus = _KeyAaus,
                arvk_mandant = serverParameter.Mandant,
                arvk_pos_ref = posRef,
                arvk_vk_akt = preis.brie_vk_redu.HasValue ? preis.brie_vk_redu.Value : vkSoll,
                arvk_vk_redu = preis.brie_vk_redu.HasValue ? preis.brie_vk_redu.Value == vkSoll ? 0 : preis.brie_vk_redu.Value : 0,
                arvk_vk_soll = vkSoll,
                arvk_vk_auswert = preis.brie_vk_redu.HasValue ? preis.brie_vk_redu.Value : vkSoll,
                arvk_mond = preis.brie_uvp.HasValue ? preis.brie_uvp.Value : 0,
                arvk_aufs = aufschlag, //Auszurechnen vom VK-Soll gegen Netto (Nach der Brie-Datei)
                arvk_key_prlp = 0,
                arvk_prlg = "1",
                Status = ElementStatus.Neu
            };
            return arvk;
        }

        /// <summary>
        /// Configures the shared searcher for the row's supplier and product group, then searches
        /// by purchase prices. A nonzero calculation yields the target price via the calculator and
        /// is written back through the ref parameter; otherwise the passed target comes back
        /// unchanged and the markup stays 0.
        /// </summary>
        private decimal _ErmittleAufschlagUndVkSoll(ServerParameter serverParameter, Brie preis, decimal ekBrutto, decimal ekNetto, decimal vkSoll, ref decimal kalkulationsWert)
        {
            _SetzeWerteFuerKalkulationsSucher(serverParameter, preis.brie_key_lief, preis.brie_warengrp);
            var vkKalkulation = _KalkulationSucher.SucheVkKalkulationenFuer(ekBrutto, ekNetto);
            if (vkKalkulation.Kalkulation != 0)
            {
                vkSoll = _KalkulationsBerechner.BerechneVk(ekNetto, ekBrutto, vkKalkulation.Kalkulation);
                kalkulationsWert = vkKalkulation.Kalkulation;
            }

            return vkSoll;
        }

        private void _SetzeWerteFuerKalkulationsSucher(ServerParameter serverParameter, int keyLief, string warenGrp)
        {
            // The searcher keeps these values between calls, so all four properties are set again
            // before every search.
            _KalkulationSucher.Kalkulationen = _KalkulationsErmittler.ErmittleKalkulationFuer(serverParameter, keyLief,
                warenGrp);
            _KalkulationSucher.Lieferant = keyLief;
            _KalkulationSucher.Warengruppe = warenGrp;
            _KalkulationSucher.KalkulationsBerechnungsArt = _KalkulationsBerechnungsart;
        }
    }
}
