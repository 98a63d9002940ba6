/*
 * Builds return documents (RetourenBeleg) from lists of return articles, then saves them or
 * updates their supplier status. One creation path rebuilds a document for a stored return: it
 * finds the Rvwb record by the first article's return number, loads the supplier header and builds
 * one document for the client or for the sender branch. The other path creates new documents: it
 * reads the supplier from the first article, then splits by branch and by print mode. The builder
 * must be initialised with the server and report parameters before any ErstelleBeleg call.
 * Failures are collected in Fehler rather than thrown, and the method returns null or skips the
 * affected document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Only the client, branch and image services go to the base class BelegDatenService; the other
    /// five services are kept in the fields below.
    /// </summary>
    public class RetourenReportDatenService : BelegDatenService, IRetourenReportDatenService
    {
        /// <summary>
        /// Builder that turns header, client, branch and articles into a RetourenBeleg; both
        /// creation paths call its Initialisiere before asking it for documents.
        /// </summary>
        private readonly IRetourenBelegErstellerBasis _RetourenBelegErstellerBasis;
        private readonly IRetourenBelegkopfService _ReportKopfService;
        private readonly IRvwbService _RvwbService;
        private readonly IOptiService _OptiService;
        private readonly IBenuService _BenuService;

        /// <summary>
        /// Replaced by a fresh FehlerObjekt at the start of every creation run and every save or
        /// status update, so it holds only the errors of the latest run; it is null until the first
        /// such call.
        /// </summary>
        public FehlerObjekt Fehler { get; private set; }

        #region Constructors

        /// <summary>
        /// Wires the concrete implementations in the order the injecting constructor expects;
        /// swapping two arguments of the same interface type would not be caught by the compiler
        /// only if the types matched, so keep the order aligned.
        /// </summary>
        public RetourenReportDatenService() : this(new RetourenBelegErstellerBasis(), 
                                                   new RetourenBelegkopfImplementation(), 
                                                   new RvwbImplementation(),
                                                   new BestellMandantImplementation(),
                                                   new BestellFilialeImplementation(),
                                                   new ImageHelper(),
                                                   new OptiImplementation(),
                                                   new BenuImplementation())
        {}

        public RetourenReportDatenService(IRetourenBelegErstellerBasis retourenBelegErstellerBasis,
                                          IRetourenBelegkopfService reportKopfService,
                                          IRvwbService rvwbService,
                                          IBestellMandantService mandantService,
                                          IBestellFilialeService filialenService,
                                          IImageHelper imageHelper,
                                          IOptiService optiService,
                                          IBenuService benuService) : base(mandantService, filialenService, imageHelper)
        {
            _RetourenBelegErstellerBasis = retourenBelegErstellerBasis;
            _ReportKopfService = reportKopfService;
            _RvwbService = rvwbService;
            _OptiService = optiService;
            _BenuService = benuService;
        }

        #endregion

        #region IRetourenReportDatenService Members

        /// <summary>
        /// Rebuilds the printed document of a stored return. Returns null with no Fehler entry when
        /// the article list is null or empty, and null with a Fehler entry when the Rvwb record or
        /// the header cannot be loaded.
        /// </summary>
        public RetourenBeleg ErstelleGedrucktenBelegAus(ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter, ServerParameter serverParameter, IList<RetourenBelegartikel> artikel)
        {
            _InitialisiereFehler();

            if (!_SindDieArtikelGueltig(artikel))
            {
                return null;
            }

            _RetourenBelegErstellerBasis.Initialisiere(serverParameter, reportParameter);

            // Only the first article's return number is used, so every article passed in is
            // expected to belong to the same stored return.
            var rvwb = _HoleRetourenBeleg(serverParameter, artikel.First());
            
            if (rvwb == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_HoleRetourenBeleg", artikel));
                return null;
            }
            
            // Supplier key and address type come from the stored record here, unlike the
            // new-document path, which reads them from the first article.
            var belegKopf = _ErstelleReportKopfFuer(serverParameter, rvwb.rvwb_key_lief, rvwb.rvwb_lief_ansart);
           
            if (belegKopf == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_ErstelleReportKopfFuer", artikel));
                return null;
            }

            // The stored rvwb_filialweise flag picks the layout: false builds a client document,
            // true builds a branch document whose branch is the record's sender.
            if (!rvwb.rvwb_filialweise)
            {
                return _ErstelleGedrucktenBelegFuerMandant(serverParameter, belegKopf, rvwb,artikel);
            }

            return _ErstelleGedrucktenBelegFuerFiliale(serverParameter, belegKopf, rvwb, artikel);
            
        }

        /// <summary>
        /// Fehlermeldung carries the name of the failing step, not an exception text, and
        /// Schluessel joins the articles' KeyRvwp values; articles with KeyRvwp 12 and 15 give
        /// "12,15".
        /// </summary>
        private Fehler _ErstelleFehlerAus(string fehlermeldung,IEnumerable<RetourenBelegartikel> artikel)
        {
            return new Fehler {Fehlermeldung = fehlermeldung, Schluessel = string.Join(",", artikel.Select(a => a.KeyRvwp))};
        }

        /// <summary>
        /// Any exception is swallowed and turned into null, the same result as a filter that
        /// matches nothing, so callers cannot tell the two cases apart.
        /// </summary>
        private Rvwb _HoleRetourenBeleg(ServerParameter serverParameter, RetourenBelegartikel retoure)
        {
            try
            {
                return _RvwbService.HoleAlleFuerFilter(serverParameter, _ErstelleRvwbFilter(retoure.Retourennummer)).FirstOrDefault();
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// As with the Rvwb lookup, exceptions become null and the caller records only the step
        /// name in Fehler.
        /// </summary>
        private RetourenBelegkopf _ErstelleReportKopfFuer(ServerParameter serverParameter, int keyLief, short anschriftart)
        {
            try
            {
                return _ReportKopfService.HoleLieferantenNachAnschriftart(serverParameter, keyLief, anschriftart);
            }
            catch (Exception)
            {
            }

            return null;
        }
        /// <summary>
        /// The client is loaded first, then the branch by rvwb_key_absender; either one missing
        /// adds a Fehler entry and returns null. The stored record is passed on to the builder.
        /// </summary>
        private RetourenBeleg _ErstelleGedrucktenBelegFuerFiliale(ServerParameter serverParameter, RetourenBelegkopf belegKopf, Rvwb rvwb, IList<RetourenBelegartikel> artikel)
        {
            var mandant = _HoleMandanten(serverParameter);

            if (mandant == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_ErstelleGedrucktenBelegFuerFiliale/_HoleMandanten", artikel));
                return null;
            }

            var filiale = _HoleFilialeFuer(serverParameter,rvwb.rvwb_key_absender);

            if (filiale == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_ErstelleGedrucktenBelegFuerFiliale/_HoleFilialeFuer ", artikel));
                return null;
            }

            return _RetourenBelegErstellerBasis.ErstelleBelegFuerFiliale(mandant, belegKopf, artikel, filiale, rvwb);

        }

        /// <summary>
        /// Same as the branch path without the branch lookup; the stored record is again passed to
        /// the builder.
        /// </summary>
        private RetourenBeleg _ErstelleGedrucktenBelegFuerMandant(ServerParameter serverParameter, RetourenBelegkopf belegKopf, Rvwb rvwb, IList<RetourenBelegartikel> artikel)
        {
            var mandant = _HoleMandanten(serverParameter);

            if (mandant == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_ErstelleGedrucktenBelegFuerMandant/_HoleMandanten", artikel));
                return null;
            }

            return _RetourenBelegErstellerBasis.ErstelleBelegFuerMandant(mandant, belegKopf, artikel, rvwb);

        }

        /// <summary>
        /// Creates new documents for articles of a single supplier. Supplier key and address type
        /// are taken from the first article only. Returns null on an empty or null list, or when
        /// the header or client cannot be loaded. Otherwise it returns a list, which may be empty
        /// when the builder returns null or a branch cannot be found.
        /// </summary>
        public IList<RetourenBeleg> ErstelleNeueBelegeFuerEinenLieferant(ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter, ServerParameter serverParameter, IList<RetourenBelegartikel> artikel)
        {
            _InitialisiereFehler();

            if (!_SindDieArtikelGueltig(artikel))
            {
                return null;
            }

            _RetourenBelegErstellerBasis.Initialisiere(serverParameter, reportParameter);

            var belgKopf = _ErstelleReportKopfFuer(serverParameter, artikel.First().KeyLief, artikel.First().LiefAnsartRetoure);

            if (belgKopf == null)
            {
                Fehler.Add(_ErstelleFehlerAus("ErstelleNeueBelegeFuerEinenLieferant/_ErstelleReportKopfFuer", artikel));
                return null;
            }

            var mandant = _HoleMandanten(serverParameter);

            if (mandant == null)
            {
                Fehler.Add(_ErstelleFehlerAus("ErstelleNeueBelegeFuerEinenLieferant/_HoleMandanten", artikel));
                return null;
            }

            // For new documents the branch split follows the supplier's lief_retouren_filialweise
            // setting, since no stored Rvwb record exists yet.
            return !belgKopf.Lief.lief_retouren_filialweise
                   ? _ErstelleNeuenBelegFuerMandantAus(reportParameter, serverParameter, mandant, belgKopf, artikel)
                   : _ErstelleNeueBelegeFuerFilialenAus(reportParameter, serverParameter, mandant, belgKopf, artikel);
        }

        /// <summary>
        /// Null and empty lists both count as invalid; callers then return null without adding
        /// anything to Fehler.
        /// </summary>
        private bool _SindDieArtikelGueltig(IEnumerable<RetourenBelegartikel> artikel)
        {
            return artikel != null && artikel.Any();
        }

        private IList<RetourenBeleg> _ErstelleNeuenBelegFuerMandantAus(ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter, ServerParameter serverParameter, BestellMandant mandant, RetourenBelegkopf belgKopf, IList<RetourenBelegartikel> artikel)
        {
            // Every Druckart other than Einzeln is treated as a collective print.
            return reportParameter.Druckart != RetourenDruckart.Einzeln 
                   ? _ErstelleNeueBelegeFuerMandantUndSammeldruck(mandant, belgKopf, artikel) 
                   : _ErstelleNeueBelegFuerMandantUndEinzeldruck(mandant, belgKopf, artikel);
        }

        /// <summary>
        /// One document per article; three articles give up to three documents. A null result from
        /// the builder is dropped without a Fehler entry. The record argument is null because no
        /// stored return exists yet.
        /// </summary>
        private IList<RetourenBeleg> _ErstelleNeueBelegFuerMandantUndEinzeldruck(BestellMandant mandant, RetourenBelegkopf belgKopf, IEnumerable<RetourenBelegartikel> artikelListe)
        {
            var belege = new List<RetourenBeleg>();

            foreach (var retourenArtikel in artikelListe)
            {
                var beleg = _RetourenBelegErstellerBasis.ErstelleBelegFuerMandant(mandant, belgKopf, new List<RetourenBelegartikel > {retourenArtikel},null);

                if (beleg != null)
                {
                    belege.Add(beleg);
                }
            }

            return belege;
        }

        /// <summary>
        /// A single document for all articles, so the returned list has zero or one entry.
        /// </summary>
        private IList<RetourenBeleg> _ErstelleNeueBelegeFuerMandantUndSammeldruck(BestellMandant mandant, RetourenBelegkopf belgKopf, IList<RetourenBelegartikel> artikelListe)
        {
            var belege = new List<RetourenBeleg>();
            var beleg = _RetourenBelegErstellerBasis.ErstelleBelegFuerMandant(mandant, belgKopf, artikelListe, null);

            if (beleg != null)
            {
                belege.Add(beleg);
            }

            return belege;
        }

        /// <summary>
        /// Articles whose KeyFili is zero or negative are left out by the grouping step, so they
        /// get no document and no Fehler entry. A branch that cannot be loaded contributes an empty
        /// list, and the other branches still proceed.
        /// </summary>
        private IList<RetourenBeleg> _ErstelleNeueBelegeFuerFilialenAus(ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter, ServerParameter serverParameter, BestellMandant mandant, RetourenBelegkopf belgKopf, IList<RetourenBelegartikel> artikel)
        {
            var belege = new List<RetourenBeleg>();

            var filialen = _GruppiereNeueArtikelNachFiliale(artikel);

            foreach (var bestellFilialeAus in filialen)
            {
                // The representative article's KeyFili selects every article of that branch from
                // the full list.
                var artikelDerFiliale = _ErmittleFilialeArtikelFuer(bestellFilialeAus.KeyFili,artikel);

                belege.AddRange(_ErstelleNeueBelegeFuerEineFilialeAus(reportParameter, serverParameter, mandant, belgKopf, artikelDerFiliale));
            }

            return belege;
        }

        private IList<RetourenBelegartikel> _ErmittleFilialeArtikelFuer(int keyFili,IEnumerable<RetourenBelegartikel> artikel)
        {
            return artikel.Where(a => a.KeyFili == keyFili).ToList();
        }

        /// <summary>
        /// Returns one representative article per FilialNr in ascending order; articles with
        /// FilialNr 3, 1, 3 yield representatives for 1 and then 3.
        /// </summary>
        private IEnumerable<RetourenBelegartikel> _GruppiereNeueArtikelNachFiliale(IEnumerable<RetourenBelegartikel> artikel)
        {
            var filialenNachFilialnummer = artikel.Where(a => a.KeyFili > 0)
                                                  .OrderBy(a => a.FilialNr)
                                                  .GroupBy(a => a.FilialNr);

            return filialenNachFilialnummer.Select(a => a.First()).ToList();
        }

        /// <summary>
        /// The branch is looked up by the first article's KeyFili; on failure an empty list is
        /// returned instead of null, so AddRange in the caller keeps working.
        /// </summary>
        private IEnumerable<RetourenBeleg> _ErstelleNeueBelegeFuerEineFilialeAus(ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter,ServerParameter serverParameter, BestellMandant mandant, RetourenBelegkopf belgKopf, IList<RetourenBelegartikel> artikel)
        {
            var filiale = _HoleFilialeFuer(serverParameter, artikel.First().KeyFili);

            if (filiale == null)
            {
                Fehler.Add(_ErstelleFehlerAus("_ErstelleNeueBelegeFuerEineFilialeAus/_HoleFilialeFuer", artikel));
                return new List<RetourenBeleg>();
            }

            return reportParameter.Druckart != RetourenDruckart.Einzeln 
                   ? _ErstellNeueRetourenBelegFuerDenSammeldruck(mandant, belgKopf, artikel, filiale) 
                   : _ErstellNeueRetourenBelegFuerDenEinzeldruck(mandant, belgKopf, artikel, filiale);
        }
        
        /// <summary>
        /// One branch document per article; null results are skipped silently.
        /// </summary>
        private IList<RetourenBeleg> _ErstellNeueRetourenBelegFuerDenEinzeldruck(BestellMandant mandant, RetourenBelegkopf belgKopf, IEnumerable<RetourenBelegartikel> artikelListe, BestellFiliale bestellFiliale)
        {
            var belege = new List<RetourenBeleg>();

            foreach (var retourenArtikel in artikelListe)
            {
                var beleg = _RetourenBelegErstellerBasis.ErstelleBelegFuerFiliale(mandant, belgKopf, new List<RetourenBelegartikel> {retourenArtikel}, bestellFiliale, null);

                if (beleg != null)
                {
                    belege.Add(beleg);
                }
            }

            return belege;
        }

        /// <summary>
        /// One branch document for all articles of the branch, so the list has zero or one entry.
        /// </summary>
        private IList<RetourenBeleg> _ErstellNeueRetourenBelegFuerDenSammeldruck(BestellMandant mandant, RetourenBelegkopf belgKopf, IList<RetourenBelegartikel> artikelListe, BestellFiliale bestellFiliale)
        {
            var belege = new List<RetourenBeleg>();
            var beleg = _RetourenBelegErstellerBasis.ErstelleBelegFuerFiliale(mandant, belgKopf, artikelListe, bestellFiliale, null);

            if (beleg != null)
            {
                belege.Add(beleg);
            }

            return belege;
        }

        /// <summary>
        /// A single equality criterion on the rvwb_retourennummer column.
        /// </summary>
        private IList<Filterkriterium> _ErstelleRvwbFilter(string retourennummer)
        {
            return new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.And,
                                                    Operator.Gleich,
                                                    "rvwb_retourennummer",
                                                    retourennummer)
            };
        }

        #region Aktualisiere Reports

        /// <summary>
        /// Entwurf and Festlegen save the documents that have no return number yet, and Drucken
        /// marks all documents as printed. Any other Reportsart does nothing and leaves Fehler as
        /// it was. The caller's list is changed in place: failed documents are removed from belege.
        /// </summary>
        public void AktualisiereReports(ServerParameter serverParameter,IList<RetourenBeleg> belege, ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter)
        {
            switch (reportParameter.Reportsart)
            {
                case RetourenReportsart.Entwurf:
                case RetourenReportsart.Festlegen:
                    _SpeichereReports(serverParameter, belege);
                    break;

                case RetourenReportsart.Drucken:
                    _SetzeStatusLieferant(serverParameter, belege, StatusLieferantEnum.GedrucktNeu);
                    break;
            }
        }

        private void _SpeichereReports(ServerParameter serverParameter, IList<RetourenBeleg> belege)
        {
            _InitialisiereFehler();

            // The publisher is found by the editor's user id. If none matches, saving still goes
            // ahead, but the articles are not stamped.
            var veroeffentlicher = _BenuService.HoleAlleFuerFilter(serverParameter, Filterkriterium.FilterkriterienFuer(Filtertyp.And, Operator.Gleich, "benu_userid", serverParameter.Editor)).FirstOrDefault();

            // Iterates over a copy so that failed documents can be removed from the caller's list
            // during the loop.
            var belegeListe = new List<RetourenBeleg>(belege);

            // Only documents without a return number are saved; documents that already have one
            // are left untouched and stay in the list.
            foreach (var beleg in belegeListe.Where(b => string.IsNullOrEmpty(b.Retourennummer)).ToList())
            {
                var fehler = _RvwbService.SpeichereNeuenReport(serverParameter, beleg);

                // Publisher data is written to the in-memory articles only after a successful
                // save.
                if (!fehler.HatFehler())
                {
                    if (veroeffentlicher != null)
                    {
                        beleg.Artikel.ToList().ForEach(a => _TrageDatenFuerDenVeroeffentlicherEin(a, veroeffentlicher));
                    }
                }
                else
                {
                    belege.Remove(beleg);
                    Fehler.Add(_ErstelleFehlerAus("_SpeichereReports/SpeichereNeuenReport", beleg.Artikel));
                }
            }
        }

        /// <summary>
        /// Stamps each article with the publisher's name, email and phone, and with today's date
        /// without a time part.
        /// </summary>
        private void _TrageDatenFuerDenVeroeffentlicherEin(RetourenBelegartikel artikel,Benu veroeffentlicher)
        {
            artikel.Veroeffentlicher       = veroeffentlicher.benu_name;
            artikel.VerEmail               = veroeffentlicher.benu_email;
            artikel.VerTelefon             = veroeffentlicher.benu_telefon;
            artikel.Veroeffentlichungsdatum = DatumsHelper.JetztOhneUhrzeit();
        }

        private void _SetzeStatusLieferant(ServerParameter serverParameter, IList<RetourenBeleg> belege, StatusLieferantEnum status)
        {
            _InitialisiereFehler();

            // Copy for the same reason as in _SpeichereReports: belege is shrunk inside the loop.
            var belegeListe = new List<RetourenBeleg>(belege);

            foreach (var beleg in belegeListe)
            {
                // The status enum is passed as a byte, so its values must fit in 0 to 255.
                var fehler = _RvwbService.SetzeStatusLieferant(serverParameter, beleg, (byte) status);

                if (fehler.HatFehler())
                {
                    belege.Remove(beleg);
                    Fehler.Add(_ErstelleFehlerAus("_SetzeStatusLieferant/SetzeStatusLieferant", beleg.Artikel));
                }
            }
        }

        #endregion

        #endregion

        private void _InitialisiereFehler()
        {
            Fehler = new FehlerObjekt();
        }
        /// <summary>
        /// Writes boolean option 6003 into the parameter object's BemerkungDrucken, changing the
        /// object passed in.
        /// </summary>
        public void TrageOptionenInRetourenBelegparameterEin(ServerParameter serverParameter, ElvoNex.GlobaleDefinitionen.RetourenBelegparameter reportParameter)
        {
            reportParameter.BemerkungDrucken = _OptiService.HoleBoolWert(serverParameter, 6003);
        }

    }
}
