/*
 * Validates customer-supplied label sizes and turns them into Etgr records for saving.
 * PruefeUndBereinigeGroessen runs two length checks that collect localized messages in _Meldungen
 * and throws them together, then runs a duplicate check and throws the same way.
 * ErstelleEtgrListeFuerSpeicherung checks the stored rows against the new-label flag. It then
 * matches each customer size to its stored row by category and running number and keeps only new
 * rows or, when overwriting, changed ones. Both public methods first set the resource culture from
 * the request's language so that messages come out localized.
 */
using GlobaleDefinitionen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Resourcen;
using ViewModels.SL.Artikelverwaltung;

namespace Implementationen
{
    public class EtikettengroessenSpeicherVorbereiter : IEtikettengroessenSpeicherVorbereiter
    {
        private readonly IWinWaResourcenManager _WinWaResourcenManager;
        /// <summary>
        /// Collected error texts, reset at the start of each PruefeUndBereinigeGroessen call and
        /// filled by the check helpers.
        /// </summary>
        private List<string> _Meldungen;

    
        public EtikettengroessenSpeicherVorbereiter() : this(new WinWaResourcenManager())
        {
        }

        /// <summary>
        /// Supplies the etgr_editdat timestamp; as a public field it can be replaced, for example
        /// with a fixed time.
        /// </summary>
        public Func<DateTime> AktuellesDatum = () =>
        {
            return DateTime.Now;
        };

        public EtikettengroessenSpeicherVorbereiter(IWinWaResourcenManager winWaResourcenManager)
        {
            _WinWaResourcenManager = winWaResourcenManager;
        }

        public ObservableCollection<Etikettengroessen> PruefeUndBereinigeGroessen(ServerParameter serverParameter, IList<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeEtikettengroessen)
        {
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            _Meldungen = new List<string>();

            // Length errors are gathered first and thrown before the duplicate check, so an
            // overlong value is reported without duplicate noise.
            _PruefBezeichnungsLaenge(listeEtikettengroessenEigenschaften);
            _PruefeGroessenLaenge(listeEtikettengroessenEigenschaften, listeEtikettengroessen);

            if (_Meldungen.Any())
            {
                throw new ErgebnisFehler(string.Join(" ", _Meldungen));
            }
            _PruefeAufIdentischeGroessen(listeEtikettengroessenEigenschaften, listeEtikettengroessen);
            
            if (_Meldungen.Any())
            {
                // Each duplicate pair is found from both sides and yields identical text, so
                // Distinct leaves one message per category and label.
                throw new ErgebnisFehler(string.Join(" ", _Meldungen.Distinct()));
            }

            // The input items come back unchanged in a new collection; nothing is removed or
            // altered.
            return new ObservableCollection<Etikettengroessen>(listeEtikettengroessen);
        }

        private void _PruefeAufIdentischeGroessen(IEnumerable<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeGroessen)
        {
            foreach (var etikettengroessenEigenschaft in listeEtikettengroessenEigenschaften)
            {
                var kategorie = etikettengroessenEigenschaft.Kategorie;
                foreach (var groesse in listeGroessen)
                {
                    var etikett = groesse.ErmittleEtikettenBezeichnung(kategorie);

                    if (string.IsNullOrEmpty(etikett))
                    {
                        continue;
                    }

                    // Only a different running number counts as a duplicate. For example, sizes
                    // with numbers 1 and 2 both labelled "M" in one category are flagged, while an
                    // entry never matches itself.
                    if (listeGroessen.Any(x => x.ErmittleEtikettenBezeichnung(kategorie) == etikett && x.ErmittleLaufendeNummer(kategorie) != groesse.ErmittleLaufendeNummer(kategorie)))
                    {
                        _Meldungen.Add(string.Format(_WinWaResourcenManager["EtikettenGroesseIstMehrfachVorhanden"], kategorie, etikett));
                    }
                }
            }
        }

        private void _PruefeGroessenLaenge(IEnumerable<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften, ObservableCollection<Etikettengroessen> listeEtikettengroessen)
        {


            foreach (var etikettengroessenEigenschaft in listeEtikettengroessenEigenschaften)
            {
                var kat = etikettengroessenEigenschaft.Kategorie;
                foreach (var groesse in listeEtikettengroessen)
                {
                    // Every size is checked for every category, and its label for that category is
                    // limited to 50 characters.
                    _PruefeLaenge(groesse.ErmittleEtikettenBezeichnung(kat), 50,
                        _WinWaResourcenManager["EtikettenGroesseIstZuLang"], kat);
                }
            }
        }

        private void _PruefBezeichnungsLaenge(IEnumerable<EtikettengroessenEigenschaften> listeEtikettengroessenEigenschaften)
        {
            foreach (var etikettengroessenEigenschaft in listeEtikettengroessenEigenschaften)
            {
                _PruefeLaenge(etikettengroessenEigenschaft.EtikettBezeichnung, 50, _WinWaResourcenManager["EtikettenBezeichnungIstZuLang"], etikettengroessenEigenschaft.Kategorie);
            }
        }

        private void _PruefeLaenge(string wert, int laenge, string meldung, string kategorie)
        {
            // Null or empty values pass. With a limit of 50, a 51-character value is reported,
            // while exactly 50 passes; the format receives category, value and limit as {0}, {1}
            // and {2}.
            if (!string.IsNullOrEmpty(wert) && wert.Length > laenge)
            {
                _Meldungen.Add(string.Format(meldung, kategorie, wert, laenge));
            }
        }

        public IList<Etgr> ErstelleEtgrListeFuerSpeicherung(ServerParameter serverParameter, string kategorie, bool ggUeberschreiben, bool neuesEtikett,
                                                            string etikettBezeichnung, IList<Etgr> listeDb, IList<Etikettengroessen> listeKunde)
        {
            _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
            // An existing label must already have a stored row with running number 1; otherwise it
            // throws.
            if (!neuesEtikett)
            {
                var etg1 = listeDb.FirstOrDefault(x => x.etgr_lfdnr == 1);
                if(etg1 == null)
                {
                    throw new ErgebnisUnerwarteterFehler(
                        string.Format(
                            _WinWaResourcenManager["EsIstKeineLfdnr1FuerEtikettInKategorieMitBezeichnungVorhanden"],
                            kategorie, etikettBezeichnung));
                }
            }            
            // A new label requires that no rows are stored yet, so with an empty listeDb every
            // customer size below becomes Neu.
            if(neuesEtikett && listeDb.Any())
            {
                throw new ErgebnisUnerwarteterFehler(string.Format(_WinWaResourcenManager["EtikettFuerKategorieBereitsVorhanden"], kategorie, etikettBezeichnung));
            }

            return _FuegeKundenGroessenInListeEin(serverParameter, listeDb, listeKunde, kategorie, neuesEtikett, ggUeberschreiben, etikettBezeichnung);
        }

        private IList<Etgr> _FuegeKundenGroessenInListeEin(ServerParameter serverParameter, IList<Etgr> listeDb, IEnumerable<Etikettengroessen> listeKunde,
                                                         string kategorie, bool neuesEtikett, bool ueberschreiben, string etikettBezeichnung)
        {
            // Holds only rows that need saving; sizes whose status is KeineAenderung are left out.
            var listeEtgr = new List<Etgr>();

            foreach (var listeEtikettengroessen in listeKunde)
            {
                _PruefeGroesse(serverParameter, listeDb, kategorie, listeEtikettengroessen, listeEtgr, neuesEtikett, ueberschreiben, etikettBezeichnung);
            }

            return listeEtgr;
        }

        private void _PruefeGroesse(ServerParameter serverParameter, IEnumerable<Etgr> listeEtgrDb, string kategorie, Etikettengroessen listeEtikettengroessen, IList<Etgr> listeEtgr, bool neuesEtikett, bool ueberschreiben, string etikettBezeichnung)
        {
            var groesse = listeEtikettengroessen.ErmittleEtikettenBezeichnung(kategorie);
            byte lfdNr = listeEtikettengroessen.ErmittleLaufendeNummer(kategorie);

            // A missing label is stored as an empty string.
            groesse = groesse ?? string.Empty;
            // The stored counterpart must match both the category and the running number; if none
            // exists, the status becomes Neu.
            var orgGroesse = listeEtgrDb.FirstOrDefault(x => x.etgr_kategorie == kategorie && x.etgr_lfdnr == lfdNr);

            var status = _ErmittelElementStatus(kategorie, listeEtikettengroessen, ueberschreiben, orgGroesse);

            if (status == ElementStatus.KeineAenderung)
            {
                return;
            }

            // Editor and Mandant come from the request, and the timestamp comes from
            // AktuellesDatum.
            listeEtgr.Add(new Etgr
            {
                etgr_kategorie = kategorie,
                etgr_lfdnr = lfdNr,
                etgr_bez = status == ElementStatus.KeineAenderung &&  orgGroesse != null ? orgGroesse.etgr_bez : etikettBezeichnung,
                etgr_groesse = status == ElementStatus.KeineAenderung && orgGroesse != null ? orgGroesse.etgr_groesse : groesse,
                etgr_editor = status == ElementStatus.KeineAenderung && orgGroesse != null ? orgGroesse.etgr_editor : serverParameter.Editor,
                etgr_editdat = status == ElementStatus.KeineAenderung && orgGroesse != null ? orgGroesse.etgr_editdat : AktuellesDatum(),
                etgr_mandant = serverParameter.Mandant,
                Status = status
            });            
        }

        private ElementStatus _ErmittelElementStatus(string kat, Etikettengroessen kund, bool ueberschreiben,
                                                     Etgr db)
        {
            // A stored row only counts as changed when overwriting is allowed and the customer
            // label differs from etgr_groesse; otherwise it stays KeineAenderung, even if the
            // labels differ.
            if (db != null)
            {

                if (ueberschreiben)
                {
                    if (kund.ErmittleEtikettenBezeichnung(kat) != db.etgr_groesse)
                    {
                        return ElementStatus.Geaendert;                        
                    }
                }
                return ElementStatus.KeineAenderung;
            }
            return ElementStatus.Neu;
        }
    }
}
