/*
 * Matches the manufacturer details on Brie rows to suppliers (Lief) and creates a new supplier
 * plus an address (Adre) with the same key when none matches. Matching tries the GLN, then the
 * number, then the first 12 characters of the short name. A negative brie_key_lief marks an
 * unresolved row. Once a row is resolved, every row sharing its old key receives the same supplier
 * data. _HoleStammdaten must run first: it loads the tenant defaults and the highest supplier
 * number, which later creation depends on. Saving writes the suppliers through the base class and
 * then the collected addresses, merging both error results.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class LieferantenAktualisierer : BrieStammdatenAktualisiererBasis<Lief, ILiefService>
    {
        private readonly IMansService _MansService;
        private readonly IAdreService _AdreService;
        /// <summary>
        /// Running counter that starts at the highest stored supplier number and grows with each
        /// generated number.
        /// </summary>
        private decimal _LieferantenNummer;
        /// <summary>
        /// Tenant defaults for language, country and currency, copied into each new supplier and
        /// address.
        /// </summary>
        private Mans _Mans;
        /// <summary>
        /// Addresses collected during the run and saved together in _AktualisiereAlle.
        /// </summary>
        protected IList<Adre> _AdreListe;
        protected override int? _AbbKey
        {
            get
            {
                return _Abbildung.lief_key_lief;
            }
        }

        protected override string _AbbNr
        {
            get
            {
                // lief_lief is numeric here and is exposed as text.
                return _Abbildung.lief_lief.ToString();
            }
            set
            {
                // The text must be a whole number, otherwise Convert.ToInt32 throws.
                _Abbildung.lief_lief = System.Convert.ToInt32(value);
            }
        }

        protected override string _AbbBez
        {
            get
            {
                return _Abbildung.lief_kurz;
            }
            set
            {
                _Abbildung.lief_kurz = value;
            }
        }

        private string _AbbGln
        {
            get
            {
                return _Abbildung.lief_ilnummer;
            }
            set
            {
                _Abbildung.lief_ilnummer = value;
            }
        }

        protected override int? _BrieKey
        {
            get
            {
                return _Brie.brie_key_lief;
            }
            set
            {
                // A null key is stored as 0.
                _Brie.brie_key_lief = value.HasValue
                    ? value.Value
                    : 0;
            }
        }

        protected override string _BrieNr
        {
            get
            {
                // An empty nullable prints as an empty string, so a missing manufacturer number
                // reads as "" in the IsNullOrEmpty checks.
                return _Brie.brie_hersteller_nr.ToString();
            }
            set
            {
                _Brie.brie_hersteller_nr = System.Convert.ToDecimal(value);
            }
        }

        protected override string _BrieBez
        {
            get
            {
                return _Brie.brie_hersteller_bez;
            }
            set
            {
                _Brie.brie_hersteller_bez = value;
            }
        }

        private string _BrieGln
        {
            get
            {
                return _Brie.brie_hersteller_gln;
            }
            set
            {
                _Brie.brie_hersteller_gln = value;
            }
        }

        public LieferantenAktualisierer()
            : this(new LiefImplementation(),
                   new MansImplementation(),
                   new AdreImplementation())
        {
        }

        public LieferantenAktualisierer(
            ILiefService service,
            IMansService mansService,
            IAdreService adreService)
            : base(service)
        {
            _MaxKennzeichenLaenge = 6;
            _TabellenName = "adre";
            // Only unresolved rows (negative key) are handled, and only if they have a number, a
            // description or a GLN.
            _FilterFuerListe = x => x.brie_key_lief < 0
                                    && (x.brie_hersteller_nr != null
                                        || !string.IsNullOrEmpty(
                                            x.brie_hersteller_bez)
                                        || !string.IsNullOrEmpty(
                                            x.brie_hersteller_gln));

            _MansService = mansService;
            _AdreService = adreService;
            _AdreListe = new List<Adre>();
        }

        protected override void _SortiereListeGefiltert()
        {
            // Keeps one row per key, so each unresolved key is resolved once; rows sharing that
            // key are updated through _AktualisiereGleicheLieferanten.
            _ListeGefiltert =
                _ListeGefiltert.DistinctBy(x => x.brie_key_lief)
                               .ToList();
        }

        protected override Lief _ErstelleNeueAbbildung()
        {
            // The same new key is used for the supplier and for its address.
            var neuerKeyLiefUndAdre = _HoleNeuenSchluessel();
            Lief neuerLieferant;

            var neueAbb = new Lief();
            neueAbb.lief_mandant = _ServerParameter.Mandant;
            neueAbb.lief_key_lief = neuerKeyLiefUndAdre;
            // The supplier takes the Brie's manufacturer number when there is one; otherwise the
            // next free number is generated.
            if (_Brie.brie_hersteller_nr != null)
            {
                neueAbb.lief_lief = _Brie.brie_hersteller_nr.Value;
            }

            else
            {
                neueAbb.lief_lief = _ErstelleNeuesLieferantenKennzeichen();
            }

            // Without a description, the short name falls back to _Eigenschaft.
            neueAbb.lief_kurz = string.IsNullOrEmpty(_BrieBez)
                                    ? _Eigenschaft
                                    : _BrieBez;
            // These reads need _Mans, which is loaded in _HoleStammdaten.
            neueAbb.lief_spr = _Mans.mans_spr;
            neueAbb.lief_land = _Mans.mans_land;
            neueAbb.lief_waer = _Mans.mans_hauswaer;
            neueAbb.lief_editor = _ServerParameter.Editor;
            neueAbb.lief_editdat = DatumsBereitsteller.Jetzt();
            neueAbb.Status = ElementStatus.Neu;
            neuerLieferant = neueAbb;
            _ErstelleNeueAdre(neuerKeyLiefUndAdre);

            return neuerLieferant;
        }

        /// <summary>
        /// Builds the address that belongs to the new supplier under the same key. name1 is cut to
        /// 60 characters, and most text fields start as empty strings. The address is only
        /// collected here and is saved later.
        /// </summary>
        private void _ErstelleNeueAdre(int neuerKey)
        {
            Adre neueAdresse;

            var neueAbb = new Adre();
            neueAbb.adre_key_adre = neuerKey;
            neueAbb.adre_ansart = 1;
            neueAbb.adre_typ = 1;
            neueAbb.adre_land = _Mans.mans_land;
            neueAbb.adre_name1 = string.IsNullOrEmpty(_BrieBez)
                                     ? _Eigenschaft
                                     : _BrieBez.Left(60);
            neueAbb.adre_name2 = string.Empty;
            neueAbb.adre_memo = _Memo;
            neueAbb.adre_editor = _ServerParameter.Editor;
            neueAbb.adre_editdat = DatumsBereitsteller.Jetzt();
            neueAbb.Status = ElementStatus.Neu;
            neueAbb.adre_anrede = string.Empty;
            neueAbb.adre_strasse = string.Empty;
            neueAbb.adre_pofa = string.Empty;
            neueAbb.adre_plz = string.Empty;
            neueAbb.adre_plzpofa = string.Empty;
            neueAbb.adre_ort = string.Empty;
            neueAbb.adre_telefon = string.Empty;
            neueAbb.adre_telefax = string.Empty;
            neueAbb.adre_internet = string.Empty;
            neueAbb.adre_email = string.Empty;
            neueAbb.adre_anre = 3;
            neueAbb.adre_titel = string.Empty;
            neueAbb.adre_infix = string.Empty;
            neueAbb.adre_pofa_ort = string.Empty;
            neueAbb.adre_hausnummer = string.Empty;
            neueAbb.adre_mobiltel = string.Empty;
            neueAbb.adre_initials = string.Empty;
            neueAbb.adre_kategorie = 0;
            neueAdresse = neueAbb;
            _AdreListe.Add(neueAdresse);
        }

        protected override void _LegeNeueStammdatenAn(Brie brie)
        {
            // Creates the supplier first so its key and number are available to the Brie row
            // below.
            var neuerLieferant = _ErstelleNeueAbbildung();
            _SetzeAbbStammdaten(neuerLieferant);

            // The old negative key is kept because _AktualisiereGleicheLieferanten uses it to find
            // the sibling rows.
            var alterKeyLief = _BrieKey;
            // Only a negative key is replaced; a null key or an already positive key stays as it
            // is.
            if (_BrieKey < 0 && _BrieKey != null)
            {
                if (_AbbKey != null)
                {
                    _BrieKey = _AbbKey;
                    brie.Status = ElementStatus.Geaendert;
                }
            }

            // The number flows in one direction only: a Brie without a number takes the
            // supplier's, otherwise the supplier takes the Brie's. With a highest stored number of
            // 500, a Brie without a number receives 501 if that number is free.
            if (string.IsNullOrEmpty(_BrieNr))
            {
                _Brie.brie_hersteller_nr = _Abbildung.lief_lief;
                brie.Status = ElementStatus.Geaendert;
            }

            else
            {
                _AbbNr = _BrieNr;
            }

            // A missing description is filled from _Eigenschaft before it is copied to the
            // supplier.
            if (string.IsNullOrEmpty(_BrieBez))
            {
                _BrieBez = _Eigenschaft;
                brie.Status = ElementStatus.Geaendert;
            }

            _AbbBez = _BrieBez;
            _AbbGln = _BrieGln;

            // The supplier is also added to the known suppliers, so later rows with the same GLN,
            // number or name match it instead of creating a duplicate.
            _NeueStammdaten.Add(neuerLieferant);
            _VorhandeneStammdaten.Add(neuerLieferant);
            _AktualisiereGleicheLieferanten(alterKeyLief);
        }

        private void _AktualisiereGleicheLieferanten(int? alterKeyLief)
        {
            // Copies the resolved key, number, description and GLN to every row still holding the
            // old key. A null old key matches nothing; two rows with key -3 both receive the new
            // positive key.
            _Liste.Where(x => x.brie_key_lief == alterKeyLief
                          && alterKeyLief != null)
                  .Each(x =>
                        {
                            x.brie_key_lief = _Brie.brie_key_lief;
                            x.brie_hersteller_nr = _Brie.brie_hersteller_nr;
                            x.brie_hersteller_bez = _Brie.brie_hersteller_bez;
                            x.brie_hersteller_gln = _Brie.brie_hersteller_gln;
                            x.Status = ElementStatus.Geaendert;
                        });
        }

        protected override void _PruefeAktualisiereBrie(Brie brie)
        {
            // Does the same resolving for a supplier that already exists, but fills only the
            // fields that are empty on the Brie row. The GLN is copied only if the supplier has
            // one. The row is marked as changed in every case.
            int? alterKeyLief = _BrieKey;
            if (_BrieKey < 0 && _BrieKey != null)
            {
                if (_AbbKey != null)
                {
                    _BrieKey = _AbbKey;
                }
            }

            if (string.IsNullOrEmpty(_BrieNr))
            {
                _Brie.brie_hersteller_nr = _Abbildung.lief_lief;
            }

            if (string.IsNullOrEmpty(_BrieBez))
            {
                _BrieBez = _AbbBez;
            }

            if (string.IsNullOrEmpty(_BrieGln)
                && !string.IsNullOrEmpty(_AbbGln))
            {
                _BrieGln = _AbbGln;
            }

            brie.Status = ElementStatus.Geaendert;
            _AktualisiereGleicheLieferanten(alterKeyLief);
        }

        protected override FehlerObjekt _AktualisiereAlle()
        {
            // Short names are cut to 12 characters before saving, so "Sportartikel GmbH" becomes
            // "Sportartikel".
            _NeueStammdaten.Each(x => x.lief_kurz =
                                          x.lief_kurz
                                           .Left(12));

            var fehlerObjektLief = base._AktualisiereAlle();

            // Addresses are saved after the suppliers, and their errors are appended to the
            // supplier result.
            var fehlerObjektAdre =
                _AdreService.SpeichereListe(_ServerParameter, _AdreListe);
            fehlerObjektLief.AddRange(fehlerObjektAdre);

            return fehlerObjektLief;
        }

        /// <summary>
        /// Counts up from the running counter to the first number no known supplier uses. With the
        /// counter at 500 and 501 already taken, it returns 502. The loop bound is a string of
        /// _MaxKennzeichenLaenge nines, 999999 for a length of 6. If that string does not parse as
        /// an int, the method returns 0.
        /// </summary>
        private decimal _ErstelleNeuesLieferantenKennzeichen()
        {
            int hoechsteLiefNr;
            if (!int.TryParse(
                              string.Empty.PadRight(_MaxKennzeichenLaenge, '9'),
                              out hoechsteLiefNr))
            {
                return 0;
            }

            for (var i = 1; i < hoechsteLiefNr; i++)
            {
                _LieferantenNummer = _LieferantenNummer + 1;

                if (_VorhandeneStammdaten.All(x => x.lief_lief
                                                   != _LieferantenNummer))
                {
                    break;
                }
            }

            return _LieferantenNummer;
        }

        protected override void _HoleStammdaten()
        {
            // The base data loads first; the counter is then set from the highest stored supplier
            // number.
            base._HoleStammdaten();
            _Mans = _MansService.HoleStandardwerteMitBezeichnung(_ServerParameter);
            _LieferantenNummer =
                _Service.ErmittleMaxLieferantennummer(_ServerParameter);
        }

        protected override bool _StammdatenVorhanden()
        {
            // The following fixed answers treat every filtered row as carrying new and incomplete
            // data, never as empty. Whether a supplier exists is decided only by _SucheAbbildung.
            return _SucheAbbildung() != null;
        }

        protected override bool _GibtEsNeueStammdaten()
        {
            return true;
        }

        protected override bool _KeineStammdatenInBrieVorhanden()
        {
            return false;
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            return true;
        }

        protected override bool _BrieStammdatenInIposNichtVorhanden()
        {
            return _SucheAbbildung() == null;
        }

        protected override Lief _SucheAbbildung()
        {
            // Only suppliers with a positive key are considered. The GLN is tried first and wins
            // over number and name.
            if (!string.IsNullOrEmpty(_BrieGln))
            {
                var liefUeberGln = _VorhandeneStammdaten
                    .FirstOrDefault(x => x.lief_key_lief > 0
                                         && x.lief_ilnummer == _BrieGln);
                if (liefUeberGln != null)
                {
                    return liefUeberGln;
                }
            }

            if (!string.IsNullOrEmpty(_BrieNr))
            {
                // Compares the numeric manufacturer number directly rather than its text form.
                var liefUeberLiefnummer = _VorhandeneStammdaten
                    .FirstOrDefault(x => x.lief_key_lief > 0
                                         && x.lief_lief
                                         == _Brie.brie_hersteller_nr);
                if (liefUeberLiefnummer != null)
                {
                    return liefUeberLiefnummer;
                }
            }

            // With no description left to compare, there is no match.
            if (string.IsNullOrEmpty(_BrieBez))
            {
                return null;
            }

            // The name match ignores case and uses only the first 12 characters: "Sportartikel
            // Nord" matches a short name of "SPORTARTIKEL".
            return _VorhandeneStammdaten
                .FirstOrDefault(x => x.lief_key_lief > 0
                                     && !string.IsNullOrEmpty(x.lief_kurz)
                                     && x.lief_kurz.ToUpper().Left(12)
                                     == _BrieBez.ToUpper().Left(12));
        }
    }
}
