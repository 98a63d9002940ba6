/*
 * Applies the field changes made to a batch of articles and saves each changed article, collecting
 * a result entry per article key plus a general entry under key 0 for errors. SpeichereAenderungen
 * checks its input and then runs a fixed sequence: create the article number manager, resolve the
 * change setting, hand the field list to the change adopter, build a filter from the rows marked
 * Changed, load the stored articles and their active marketplaces, then transfer and save each
 * article. After the parameter check, the steps record failures in the shared _Fehler instead of
 * throwing, and the sequence returns early once an error is present. Initialisiere passes the
 * database access to the three services that load and save, and each call to SpeichereAenderungen
 * overwrites the run state held in the instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.Implementationen.Artikelverwaltung.Implementationsoptionen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class MasMerkmalAenderungsSpeicherer : IMasMerkmalAenderungsSpeicherer
    {
        /// <summary>
        /// Option number passed to HoleIntWertMitDefault, with _DefaultOptionsWert as the fallback
        /// value for that call.
        /// </summary>
        private const int _Option = 3311;
        private const int _DefaultOptionsWert = 3;

        private readonly IArtikelService _ArtikelService;
        private readonly IArtikeldatenService _ArtikeldatenService;
        private readonly IOptiService _OptiService;
        private readonly IMasMerkmalAenderungsUebernehmer _MasMerkmalAenderungsUebernehmer;
        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        private readonly IArtikelnummerVerwalterErzeuger _ArtikelnummerVerwalterErzeuger;

        /// <summary>
        /// Per-call state: set by SpeichereAenderungen and its steps, and read by the later steps
        /// of the same call.
        /// </summary>
        private IArtikelnummerVerwalter _ArtikelnummerVerwalter;
        /// <summary>
        /// Selects the error message in _SpeichereAenderungen: true during the first pass over an
        /// article, false during the separate season pass.
        /// </summary>
        private bool _EigenschaftsAenderung;
        private ServerParameter _ServerParameter;
        private FehlerObjekt _Fehler;
        private IList<MasMerkmalAenderungErgebnis> _Ergebnisse;
        private MasDaten _MasDaten;
        /// <summary>
        /// Resolved change setting, compared against Wert values; VonDruckabhaengig is already
        /// replaced by Rueckwirkend or NichtRueckwirkend here.
        /// </summary>
        private int _Merkmalaenderungeinstellung;
        private bool _EtikettenDruck;
        private bool _KarteikartenDruck;
        private bool _LaufendeNummerZurueckSetzen;

        /// <summary>
        /// Wires the concrete implementations; the second constructor accepts replacements for each
        /// dependency.
        /// </summary>
        public MasMerkmalAenderungsSpeicherer()
            : this(
                new ArtikelImplementation(), 
                new ArtikeldatenImplementation(), 
                new OptiImplementation(), 
                new MasMerkmalAenderungsUebernehmer(), 
                new WinWaResourcenManager(),
                new ArtikelnummerVerwalterErzeuger())
        {
        }

        public MasMerkmalAenderungsSpeicherer(
			IArtikelService artikelService, 
			IArtikeldatenService artikeldatenService, 
			IOptiService optiService, 
			IMasMerkmalAenderungsUebernehmer masMerkmalAenderungsUebernehmer, 
			IWinWaResourcenManager winWaResourcenManager, 
			IArtikelnummerVerwalterErzeuger artikelnummerVerwalterErzeuger)
        {
            _ArtikelService = artikelService;
            _ArtikeldatenService = artikeldatenService;
            _OptiService = optiService;
            _MasMerkmalAenderungsUebernehmer = masMerkmalAenderungsUebernehmer;
            _WinWaResourcenManager = winWaResourcenManager;
            _ArtikelnummerVerwalterErzeuger = artikelnummerVerwalterErzeuger;
        }

        /// <summary>
        /// Only the article, article data and option services receive the database access; the
        /// adopter, resource manager and number manager factory are not initialised here.
        /// </summary>
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _ArtikelService.InitialisiereImplementation(dbZugriff);
            _ArtikeldatenService.InitialisiereImplementation(dbZugriff);
            _OptiService.InitialisiereImplementation(dbZugriff);
        }

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<MasMerkmalAenderungErgebnis> SpeichereAenderungen(ServerParameter serverParameter, MasDaten daten, bool laufendeNummerZurueckSetzen)
        {
            // On success the result holds one entry per saved article. On failure it also holds an
            // entry with KeyAgru 0 that carries every collected error.
            _LaufendeNummerZurueckSetzen = laufendeNummerZurueckSetzen;
            _PruefParameter(serverParameter, daten);
            // Fresh collections per call, so results and errors from an earlier call do not carry
            // over.
            _Ergebnisse = new List<MasMerkmalAenderungErgebnis>();
            _Fehler = new FehlerObjekt();

            _ErstelleArtikelNrVerwalter();
            if (_Fehler.HatFehler()) { return _ErstelleErgebnis(); }

            _ErmittelMerkmalaenderungEinstellung();
            if (_Fehler.HatFehler()) { return _ErstelleErgebnis(); }

            _MasMerkmalAenderungsUebernehmer.UebernehmeFeldListe(_MasDaten.Feldnamen);
            // If no field is affected, there is nothing to transfer, and the empty result is
            // returned without an error.
            if ((_MasMerkmalAenderungsUebernehmer.BetroffeneFelder == null) || (!_MasMerkmalAenderungsUebernehmer.BetroffeneFelder.Any())) { return _ErstelleErgebnis(); }

            var filter = _ErstelleArtikelFilter();
            // The filter is empty when no overview row has status Changed.
            if ((filter == null) || !filter.Any())
            {
                if (!_Fehler.HatFehler())
                {
                    _Fehler.Add(_WinWaResourcenManager["KeinFilterMasMerkmalAenderungsSpeicherer"]);
                }

                return _ErstelleErgebnis();
            }

            var orgartliste = _HoleOrgArtikel(filter);
            if ((orgartliste == null) || !orgartliste.Any())
            {
                // If loading failed with an exception, that error is already recorded. Otherwise,
                // every changed row gets a "not present" entry.
                if (!_Fehler.HatFehler())
                {
                    _MasDaten.MasArtikelUebersichtListe.Where(y => y.Status == ElementStatus.Changed).ToList().ForEach(a => { _ErstelleFehlerFuer(a.agru_key_agru); });
                }

                return _ErstelleErgebnis();
            }

            // A marketplace load failure returns an empty list and records an error, but the
            // transfer still runs; the error then appears in the final result.
            var orgMarktplaetze = _HoleMarktplaetzenFuerDieArtikel();
            _UebertrageAenderungenUndSpeicherDenArtikel(orgartliste, orgMarktplaetze);

            return _ErstelleErgebnis();
        }

        private void _ErstelleArtikelNrVerwalter()
        {
            try
            {
                // The factory reports its own problems through its Fehler collection rather than
                // by throwing, so both paths are checked.
                _ArtikelnummerVerwalter = _ArtikelnummerVerwalterErzeuger.Erzeuge(_ServerParameter);

                if (_ArtikelnummerVerwalterErzeuger.Fehler.HatFehler())
                {
                    _Fehler.AddRange(_ArtikelnummerVerwalterErzeuger.Fehler);
                }
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId ?? "User", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.Message });
            }
        }

        /// <summary>
        /// Without errors, the per-article entries are returned as they are. With errors, every
        /// collected error is attached to the key 0 entry. Its summary message depends on whether
        /// any per-article entry already exists.
        /// </summary>
        private IList<MasMerkmalAenderungErgebnis> _ErstelleErgebnis()
        {
            if (_Fehler.HatFehler() == false)
            {
                return _Ergebnisse;
            }

            if (_Ergebnisse.Any())
            {
                // _Fehler also contains the per-article errors added in _ErstelleFehlerFuer and
                // _SpeichereAenderungen, so the key 0 entry aggregates them.
                _FuegeFehlerInsErgebnisEin(0, _Fehler, _WinWaResourcenManager["Fehler_beim_Speichern_der_Merkmalaenderung"]);
            }
            else
            {
                _FuegeFehlerInsErgebnisEin(0, _Fehler, _WinWaResourcenManager["VorgangFehlgeschlagen"]);
            }

            return _Ergebnisse;
        }

        private void _ErmittelMerkmalaenderungEinstellung()
        {
            try
            {
                _Merkmalaenderungeinstellung = _OptiService.HoleIntWertMitDefault(_ServerParameter, _Option, _DefaultOptionsWert);

                // The setting VonDruckabhaengig leaves the choice to the request:
                // Info.Rueckwirkend true becomes Rueckwirkend, false becomes NichtRueckwirkend.
                if (_Merkmalaenderungeinstellung == (int)Wert.VonDruckabhaengig)
                {
                    _Merkmalaenderungeinstellung = _MasDaten.Info.Rueckwirkend
                        ? (int)Wert.Rueckwirkend
                        : (int)Wert.NichtRueckwirkend;
                }

                // The print flags come from the request, whatever the option value;
                // _ErstelleAenderungsInfo applies them only on passes with printing enabled.
                _EtikettenDruck = _MasDaten.Info.Etiketten;
                _KarteikartenDruck = _MasDaten.Info.Karteikarten;
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId ?? "User", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.Message });
            }
        }

        /// <summary>
        /// Unlike the later steps, these checks throw, so nothing is loaded or saved when a
        /// required part of the request is null.
        /// </summary>
        private void _PruefParameter(ServerParameter serverParameter, MasDaten masdaten)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }

            if (masdaten == null)
            {
                throw new ArgumentNullException("masdaten");
            }

            if (masdaten.MasArtikelUebersichtListe == null)
            {
                throw new ArgumentNullException("masdaten.MasArtikelUebersichtListe");
            }

            if (masdaten.Feldnamen == null)
            {
                throw new ArgumentNullException("masdaten.Feldnamen");
            }

            if (masdaten.Info == null)
            {
                throw new ArgumentNullException("masdaten.Info");
            }

            _ServerParameter = serverParameter;
            _MasDaten = masdaten;

            // Sets the culture before any resource lookup, so every message below is in the
            // caller's language.
            _WinWaResourcenManager.SetzeKulturAusSprache(_ServerParameter.Sprache);
        }

        /// <summary>
        /// Builds at most one SelectIn criterion over the distinct article keys of the changed
        /// rows. Example: changed rows with keys 17, 17 and 42 give the value "17,42". Several rows
        /// of one article with different variant keys therefore load that article only once.
        /// </summary>
        private IList<Filterkriterium> _ErstelleArtikelFilter()
        {
            var artFilter = new List<Filterkriterium>();
            var selektierteArtikel = _MasDaten.MasArtikelUebersichtListe.Where(y => y.Status == ElementStatus.Changed).ToList();
            if (!selektierteArtikel.Any())
            {
                return artFilter;
            }

            var strKeyArticleAgru = selektierteArtikel.Select(x => x.agru_key_agru.ToString()).Distinct().ToList();
            if (!strKeyArticleAgru.Any())
            {
                return artFilter;
            }

            var filterstring = string.Join(",", strKeyArticleAgru);
            if (!string.IsNullOrWhiteSpace(filterstring))
            {
                artFilter.Add(Filterkriterium.FilterkriteriumFuer(Filtertyp.Integer, Operator.SelectIn, "agru_key_agru", filterstring));
            }

            return artFilter;
        }

        private IList<Artikel> _HoleOrgArtikel(IList<Filterkriterium> filter)
        {
            try
            {
                // The flag is set only for this load and cleared right after it.
                _ArtikelService.StandardwerteIgnorieren = true;
                var artikelliste = _ArtikelService.HoleAlleFuerFilter(_ServerParameter, filter);
                _ArtikelService.StandardwerteIgnorieren = false;
                return artikelliste;
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId ?? "User", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.Message });
            }

            // Reached only after an exception, which SpeichereAenderungen then reports through the
            // recorded error.
            return new List<Artikel>();
        }

        private IList<Mapl> _HoleMarktplaetzenFuerDieArtikel()
        {
            try
            {
                var selektierteArtikel = _MasDaten.MasArtikelUebersichtListe.Where(y => y.Status == ElementStatus.Changed).ToList();
                if (!selektierteArtikel.Any())
                {
                    return new List<Mapl>();
                }

                // Same distinct keys as in the filter, but as integers, as the marketplace service
                // takes them.
                var strKeyArticleAgru = selektierteArtikel.Select(x => x.agru_key_agru).Distinct().ToList();

                return _ArtikelService.HoleAktiveMarktplaetzeFuerDieArtikel(_ServerParameter, "Merkmalsbearbeitung",
                    _MasDaten.SpaltenDefinition, strKeyArticleAgru);
            }
            catch (Exception ex)
            {
                ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId ?? "User", "IPOS");
                _Fehler.Add(new Fehler { Fehlermeldung = ex.Message });
            }

            return new List<Mapl>();
        }

        /// <summary>
        /// Handles each changed row on its own. A missing article or an exception is recorded for
        /// that row, and the loop continues with the next row.
        /// </summary>
        private void _UebertrageAenderungenUndSpeicherDenArtikel(IList<Artikel> orgartliste, IList<Mapl> orgMarktplaetze)
        {
            foreach (var geaendeterArtikel in _MasDaten.MasArtikelUebersichtListe.Where(y => y.Status == ElementStatus.Changed))
            {
                Artikel artikel = _HoleOriginalArtikel(orgartliste, geaendeterArtikel);
                IList<Mapl> alleMarktplaetzeDesOrgArtikels = _HoleOriginalMarktplaetzeDesArtikels(geaendeterArtikel, orgMarktplaetze);

                if (artikel == null)
                {
                    // The "not present" error goes both to that article's entry and to the overall
                    // error list.
                    _ErstelleFehlerFuer(geaendeterArtikel.agru_key_agru);
                    continue;
                }

                try
                {
                    _EigenschaftsAenderung = true;

                    // For Beides, the first pass saves without the season field, retroactively,
                    // and prints only when the season field is unaffected. If the season field is
                    // affected, a second pass saves it non-retroactively with printing. Example:
                    // affected fields {"agru_key_saison", "attr_farbe"} give pass one without
                    // printing and pass two with printing, so printing happens once.
                    if (_Merkmalaenderungeinstellung == (int)Wert.Beides)
                    {
                        _UebertragenUndSpeichern(geaendeterArtikel, artikel, true, true, !_MasMerkmalAenderungsUebernehmer.BetroffeneFelder.Contains("agru_key_saison"), alleMarktplaetzeDesOrgArtikels);

                        if (_MasMerkmalAenderungsUebernehmer.BetroffeneFelder.Contains("agru_key_saison"))
                        {
                            _EigenschaftsAenderung = false;
                            _UebertragenUndSpeichern(geaendeterArtikel, artikel, false, false, true, alleMarktplaetzeDesOrgArtikels);
                        }
                    }
                    else
                    {
                        // Other settings make a single pass that includes the season field and
                        // always allows printing; it is retroactive only for Rueckwirkend.
                        _UebertragenUndSpeichern(geaendeterArtikel, artikel, false, _Merkmalaenderungeinstellung == (int)Wert.Rueckwirkend, true, alleMarktplaetzeDesOrgArtikels);
                    }
                }
                catch (Exception ex)
                {
                    ElvoNex.LogSchreiber.SchreibeException(ex, _ServerParameter.UserId ?? "User", "IPOS");
                    _Fehler.Add(new Fehler { Fehlermeldung = ex.Message });
                }
            }
        }

        /// <summary>
        /// Returns the marketplaces whose ampl_key_agru matches the row's article key, or an empty
        /// list when none were loaded.
        /// </summary>
        private IList<Mapl> _HoleOriginalMarktplaetzeDesArtikels(MasArtikelUebersicht geaendeterArtikel, IEnumerable<Mapl> orgMarktplaetze)
        {
            return orgMarktplaetze == null || !orgMarktplaetze.Any() ? new List<Mapl>() : orgMarktplaetze.Where(m => m.ampl_key_agru == geaendeterArtikel.agru_key_agru).ToList();
        }

        private void _ErstelleFehlerFuer(int keyAgru)
        {
            var fehler = new FehlerObjekt(_WinWaResourcenManager["Der_Artikel_ist_nicht_vorhanden"], null, FehlerNummer.NichtspezifischerFehler);

            _Fehler.AddRange(fehler);

            _FuegeFehlerInsErgebnisEin(keyAgru, fehler, _WinWaResourcenManager["Der_Artikel_ist_nicht_vorhanden"]);
        }

        /// <summary>
        /// A stored article matches only when both the article key and the variant key equal the
        /// row's keys; the first match is used.
        /// </summary>
        private Artikel _HoleOriginalArtikel(IEnumerable<Artikel> orgartliste, MasArtikelUebersicht geaendeterArtikel)
        {
            var artikel = orgartliste.FirstOrDefault(x => x.Grunddaten.agru_key_agru == geaendeterArtikel.agru_key_agru
                                                          && x.Ausfuehrung.aaus_key_aaus == geaendeterArtikel.aaus_key_aaus);

            if (artikel == null)
            {
                return null;
            }

            // An empty attribute record with status New is created only when an affected field
            // starts with "attr_", so the adopter has a target for those fields.
            if (artikel.Attribute == null)
            {
                if (_MasMerkmalAenderungsUebernehmer.BetroffeneFelder.FirstOrDefault(x => x.StartsWith("attr_", StringComparison.Ordinal)) != null)
                {
                    artikel.Attribute = new Attr { Status = ElementStatus.New };
                }
            }

            return artikel;
        }

        private void _UebertragenUndSpeichern(MasArtikelUebersicht geaendeterArtikel, Artikel artikel, bool ohneSais, bool rueckwirkend, bool druck, IList<Mapl> marktPlatzeDesArtikels)
        {
            // OhneSais is set on the shared adopter before each pass, so each call to Uebernehme
            // sees the flag of its own pass.
            _MasMerkmalAenderungsUebernehmer.OhneSais = ohneSais;
            artikel = _MasMerkmalAenderungsUebernehmer.Uebernehme(_ServerParameter, artikel, geaendeterArtikel, marktPlatzeDesArtikels);

            // An unchanged article is neither saved nor given a result entry.
            if (artikel.Status == ElementStatus.Unchanged) //die vorhandenenen Felder auslesen kann keine Veränderung verursacht haben.
            {
                return;
            }

            _ErstelleAenderungsInfo(artikel, rueckwirkend, druck);

            var artikeldaten = _ErstelleArtikeldaten(artikel);

            _SpeichereAenderungen(artikeldaten);
        }

        /// <summary>
        /// The print flags are reset before the druck check, so a pass without printing never keeps
        /// flags set on the same article by an earlier pass.
        /// </summary>
        private void _ErstelleAenderungsInfo(Artikel artikel, bool rueckwirkend, bool druck)
        {
            if (artikel.AenderungsInfo == null)
            {
                artikel.AenderungsInfo = new ElvoNex.GlobaleDefinitionen.Artikelverwaltung.AenderungsInfo();
            }

            artikel.AenderungsInfo.Rueckwirkend = rueckwirkend;

            artikel.AenderungsInfo.Etiketten = false;
            artikel.AenderungsInfo.Karteikarten = false;

            if (!druck)
            {
                return;
            }

            // Labels print only when the request asks for them and the article's attributes do not
            // exclude labels. Index cards depend only on the request.
            artikel.AenderungsInfo.Etiketten = !artikel.Attribute.attr_kein_etikett && _EtikettenDruck;
            artikel.AenderungsInfo.Karteikarten = _KarteikartenDruck;
        }

        private void _SpeichereAenderungen(Artikeldaten artikel)
        {
            // The old number is captured before renumbering, so the result can report a new
            // number.
            var artNrAlt = artikel.Grunddaten.agru_anr;

            _SetzeNeueArtikelNr(artikel);

            _ArtikeldatenService.StandardwerteIgnorieren = true;
            FehlerObjekt fehler = _ArtikeldatenService.SpeichereArtikelUndAendereungen(_ServerParameter, artikel);
            _ArtikeldatenService.StandardwerteIgnorieren = false;

            // A failed save adds the errors to the article's entry and to the overall list. The
            // message depends on whether this is the property pass or the season pass.
            if ((fehler != null) && fehler.HatFehler())
            {
                _Fehler.AddRange(fehler);

                _FuegeFehlerInsErgebnisEin(artikel.Grunddaten.agru_key_agru, fehler,
                    _EigenschaftsAenderung
                        ? _WinWaResourcenManager["EigenschaftsAenderungsFehler"]
                        : _WinWaResourcenManager["SaisonFortschreibungsFehler"]);

                return;
            }

            _ErstelleAenderungsegebnisFuer(artikel, artNrAlt);
        }

        /// <summary>
        /// LfdNrIstNull applies only to this one call of ErmittleArtikelnummerAus and is reset
        /// afterwards.
        /// </summary>
        private void _SetzeNeueArtikelNr(Artikeldaten artikel)
        {
            _ArtikelnummerVerwalter.LfdNrIstNull = _LfdNrIstNull(artikel);
            string artnrAlt = artikel.Grunddaten.agru_anr;
            string artnrNeu = _ArtikelnummerVerwalter.ErmittleArtikelnummerAus(_ServerParameter, artikel, _LaufendeNummerZurueckSetzen);
            _ArtikelnummerVerwalter.LfdNrIstNull = false;

            // The number is replaced and flagged as changed only when the manager returns a
            // different string.
            if (artnrAlt.Equals(artnrNeu))
            {
                return;
            }

            artikel.Grunddaten.agru_anr = artnrNeu;
            artikel.ArtikelnummerHatSichGeaendert = true;
        }

        /// <summary>
        /// Parses the running number taken from the article number after trimming it. Example:
        /// "0000" gives true and "0007" gives false. A non-numeric part makes Int32.Parse throw.
        /// </summary>
        private bool _LfdNrIstNull(Artikeldaten artikel)
        {
            string lfdnr = _ArtikelnummerVerwalter.ErmittleLfdNrAusDerArtikelnummer(artikel.Grunddaten.agru_anr);
            return Int32.Parse(lfdnr.Trim()).Equals(0);
        }

        /// <summary>
        /// Creating the entry marks the article as saved even when its number is unchanged;
        /// Artikelnummer is filled only for a new number.
        /// </summary>
        private void _ErstelleAenderungsegebnisFuer(Artikel artikel, string artNrAlt)
        {
            MasMerkmalAenderungErgebnis ergebnis = _ErstelleMasMerkmalAenderungErgebnis(artikel.Grunddaten.agru_key_agru);
            string artNrNeu = artikel.Grunddaten.agru_anr;

            if (!artNrAlt.Equals(artNrNeu))
            {
                ergebnis.Artikelnummer = artNrNeu;
            }
        }

        /// <summary>
        /// For key 0 the passed error object becomes the entry's Fehler, so in _ErstelleErgebnis
        /// the entry shares _Fehler itself. Other keys append. Messages are joined with ", ", so
        /// two failed passes on one article give "first message, second message".
        /// </summary>
        private void _FuegeFehlerInsErgebnisEin(int keyagru, FehlerObjekt fehler, string meldung)
        {
            MasMerkmalAenderungErgebnis ergebnis = _ErstelleMasMerkmalAenderungErgebnis(keyagru);

            if (keyagru != 0)
            {
                ergebnis.Fehler.AddRange(fehler);
            }
            else
            {
                ergebnis.Fehler = fehler;
            }

            if (!String.IsNullOrWhiteSpace(ergebnis.FehlerMeldung))
            {
                ergebnis.FehlerMeldung += ", ";
            }

            ergebnis.FehlerMeldung += meldung;
        }

        /// <summary>
        /// Find-or-add: keeps at most one entry per article key, with an empty error object and
        /// message on creation.
        /// </summary>
        private MasMerkmalAenderungErgebnis _ErstelleMasMerkmalAenderungErgebnis(int keyagru)
        {
            MasMerkmalAenderungErgebnis ergebnis = _Ergebnisse.FirstOrDefault(x => x.KeyAgru == keyagru);
            if (ergebnis != null)
            {
                return ergebnis;
            }

            ergebnis = new MasMerkmalAenderungErgebnis { KeyAgru = keyagru, Fehler = new FehlerObjekt(), FehlerMeldung = String.Empty };
            _Ergebnisse.Add(ergebnis);

            return ergebnis;
        }

        /// <summary>
        /// Reuses the article's parts by reference and adds an empty Weitere marked Unchanged.
        /// </summary>
        private Artikeldaten _ErstelleArtikeldaten(Artikel artikel)
        {
            var artikeldaten = new Artikeldaten
                                {
                                    Grunddaten = artikel.Grunddaten,
                                    Ausfuehrung = artikel.Ausfuehrung,
                                    Attribute = artikel.Attribute,
                                    ArtikelMindestBestellMenge = artikel.ArtikelMindestBestellMenge,
                                    AenderungsInfo = artikel.AenderungsInfo,
                                    Status = artikel.Status,
                                    Artikelpreise = artikel.Artikelpreise,
                                    Weitere = new ArtikeldatenErgaenzungen { Status = ElementStatus.Unchanged },
                                    Marktplaetze = artikel.Marktplaetze
                                };

            return artikeldaten;
        }
    }
}
