/*
 * Compares a list of Brie entries against the stored master records of one type and brings both
 * sides into line. AktualisiereStammdaten checks its input, filters the list with the subclass's
 * filter, loads all stored records through the service, and stops early when no entry needs work.
 * Otherwise each filtered entry either gets a new record built for it, or is matched to an
 * existing one with missing numbers and descriptions copied in either direction. Created or
 * renamed records collect in _NeueStammdaten and are saved in one call. Changed Brie entries are
 * only marked Geaendert for the caller to save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// The per-run state below is overwritten at every run and every loop step, so one instance
    /// handles one run at a time. T1 is the record type and T2 the service that loads and saves it.
    /// </summary>
    public abstract class BrieStammdatenAktualisiererBasis<T1, T2> : IBrieStammdatenAktualisierer 
            where T1 : IAbbildung
            where T2 : IImplementation<T1>
    {
        protected const string _Memo = "Standard Bridge";
        protected readonly T2 _Service;
        protected IList<T1> _NeueStammdaten;
        protected IList<T1> _VorhandeneStammdaten;
        protected T1 _Abbildung;
        protected ISchluesselGeneratorBasis _SchluesselGenerator;
        protected Func<Brie, bool> _FilterFuerListe;
        protected ServerParameter _ServerParameter;
        protected IList<Brie> _Liste;
        protected IList<Brie> _ListeGefiltert;
        protected Brie _Brie;
        protected int _MaxKennzeichenLaenge;
        protected string _TabellenName;
        protected string _Eigenschaft;
        protected abstract string _BrieNr {get; set;}
        protected abstract string _BrieBez { get; set; }
        protected abstract string _AbbNr { get; set; } 
        protected abstract string _AbbBez { get; set; }
        protected abstract T1 _ErstelleNeueAbbildung();
        /// <summary>
        /// Nothing in this class assigns _AbbKey, so both keys stay null and the key copying below
        /// has no effect unless a subclass overrides them.
        /// </summary>
        protected virtual int? _BrieKey { get; set; }
        protected virtual int? _AbbKey { get; set; }

        protected BrieStammdatenAktualisiererBasis(T2 service) : this(service,new SchluesselGeneratorBasis())
        {
        }

        protected BrieStammdatenAktualisiererBasis(T2 service, ISchluesselGeneratorBasis schluesselGenerator)
        {
            _Service = service;
            _SchluesselGenerator = schluesselGenerator;
            // Placeholder description for records and Brie entries that have none;
            // _PruefeAktualisiereAbbildung replaces it once a Brie supplies a real description.
            _Eigenschaft = "N.N.";
        }

        /// <summary>
        /// Returns the same list object it was given, with changed entries marked Geaendert. A null
        /// or empty list, or missing server parameters, fail before any state is set.
        /// </summary>
        public Ergebnis<ObservableCollection<Brie>> AktualisiereStammdaten(ServerParameter serverParameter, IList<Brie> brieListe)
        {
            try
            {
                if (serverParameter == null)
                {
                    return Ergebnis<ObservableCollection<Brie>>.Fehlschlag(StaticsResourcen.Resourcen["KeineServerparameter"]);
                }

                if (brieListe == null || !brieListe.Any())
                {
                    return Ergebnis<ObservableCollection<Brie>>.Fehlschlag(StaticsResourcen.Resourcen["DieListeEnthaeltKeineElementeBrieListe"]);
                }

                _ServerParameter = serverParameter;
                _Liste = brieListe;
                // The filtered list shares its entries with _Liste, so changes made to them show
                // in the returned list.
                _ListeGefiltert = _Liste.Where(_FilterFuerListe).ToList();

                if (!_ListeGefiltert.Any())
                {
                    // The cast needs the caller to pass an ObservableCollection; any other IList
                    // throws here, and the catch turns that into an unexpected-error result.
                    return Ergebnis<ObservableCollection<Brie>>.Erfolg((ObservableCollection<Brie>)_Liste);
                }

                _SortiereListeGefiltert();
                // Loading has to follow the assignment of _ServerParameter, because the service
                // call and later key generation read it.
                _Initialisiere();

                if (!_GibtEsNeueStammdaten())
                {
                    return Ergebnis<ObservableCollection<Brie>>.Erfolg((ObservableCollection<Brie>)_Liste);
                }

                FehlerObjekt aktualisierungsFehler = _AktualisiereStammdaten();

                if (aktualisierungsFehler != null && aktualisierungsFehler.HatFehler())
                {
                    return Ergebnis<ObservableCollection<Brie>>.Fehlschlag(aktualisierungsFehler);
                }

                return Ergebnis<ObservableCollection<Brie>>.Erfolg((ObservableCollection<Brie>)_Liste);
            }
            catch (Exception exc)
            {
                // Exceptions from loading, saving or the casts are logged and returned as a result
                // rather than rethrown.
                LogSchreiber.SchreibeLogEintrag(LogLevel.Error,exc.ToString(),_ServerParameter.UserId,"IPOS");
                return Ergebnis<ObservableCollection<Brie>>.UnerwarteterFehler(new FehlerObjekt(exc.ToString()));
            }
        }

        protected virtual void _SortiereListeGefiltert()
        {
        }

        protected virtual void _SetzeBrieStammdaten(Brie brie)
        {
            _Brie = brie;
        }

        protected void _SetzeAbbStammdaten(T1 abb)
        {
            _Abbildung = abb;
        }

        protected void _Initialisiere()
        {
            _NeueStammdaten = new List<T1>();
            _HoleStammdaten();
        }

        /// <summary>
        /// Stops at the first entry that lacks a number or a description, or whose number and
        /// description both match no stored record. Entries with no data at all are skipped.
        /// </summary>
        protected virtual bool _GibtEsNeueStammdaten()
        {
            foreach (var brie in _ListeGefiltert)
            {
                _SetzeBrieStammdaten(brie);

                if (_KeineStammdatenInBrieVorhanden()) continue;
                if (_StammdatenInBrieUnvollstaendig()) return true;
                if (_BrieStammdatenInIposNichtVorhanden()) return true;
            }

            return false;
        }

        /// <summary>
        /// Unknown entries get a new record, and known entries get a two-way fill-in. The save runs
        /// once at the end, only if something was queued; otherwise an empty FehlerObjekt goes
        /// back, and the caller checks it with HatFehler.
        /// </summary>
        private FehlerObjekt _AktualisiereStammdaten()
        {
            FehlerObjekt aktualisierungsFehler = new FehlerObjekt();

            foreach (var brie in _ListeGefiltert)
            {
                _SetzeBrieStammdaten(brie);

                if (_KeineStammdatenInBrieVorhanden()) continue;

                // If the Brie has a number, it is looked up by key only; without a number, the
                // description decides.
                if (!_StammdatenVorhanden())
                {
                    _LegeNeueStammdatenAn(brie);
                    continue;
                }

                _AktualisiereStammdaten(brie);
            }

            if (_NeueStammdaten.Any())
            {
                aktualisierungsFehler = _AktualisiereAlle();
            }
            
            return aktualisierungsFehler;
        }

        protected virtual FehlerObjekt _AktualisiereAlle()
        {
            return _SpeichereStammdaten();
        }

        private FehlerObjekt _SpeichereStammdaten()
        {
            var service = _Service;
            return service.SpeichereListe(_ServerParameter, _NeueStammdaten);
        }

        private void _AktualisiereStammdaten(Brie brie)
        {
            // Entries whose number and description match nothing stored are left unchanged.
            var gefundeneAbbildung = _SucheAbbildung();

            if(gefundeneAbbildung == null)
            {
                return;
            }

            // Must come first, because _AbbNr and _AbbBez in the next two calls read from
            // _Abbildung.
            _SetzeAbbStammdaten(gefundeneAbbildung);
            _PruefeAktualisiereAbbildung(gefundeneAbbildung);
            _PruefeAktualisiereBrie(brie);
        }

        private void _PruefeAktualisiereAbbildung(T1 abb)
        {
            //Wenn bei der vorhandenen Stammdaten keine Bezeichnung hinterlegt ist und es weder abb- noch brieBez gibt
            //dann weise dem Abbildungsstamm in diesem Fall "N.N." als vorläufige Bezeichnung zu.
            if (string.IsNullOrWhiteSpace(_AbbBez) && string.IsNullOrWhiteSpace(_BrieBez))
            {
                // Example: a stored record with an empty description and a Brie with number "12"
                // and no description. The record gets "N.N." in memory but is not queued, and the
                // Brie then takes "N.N." from it.
                _AbbBez = _Eigenschaft;

                if (!string.IsNullOrWhiteSpace(_BrieNr))
                {
                    //wenn die Brie eine Nummer und eine Bezeichnung hätte, würde diese Stelle nicht angesprochen.
                    return;
                }
            }
            //wenn die vorhanden Stammdaten die Standardbezeichnung "N.N." haben und die Bezeichnung aus der Brie anders ist. 
            else if (_AbbBez == _Eigenschaft && _AbbBez != _BrieBez && !string.IsNullOrWhiteSpace(_BrieBez))
            {
                // Example: stored "N.N." and Brie description "Blau" rename the record to "Blau"
                // and queue it.
                _AbbBez = _BrieBez;
            }
            else
            {
                return;
            }

            // Only records that reach this line are saved; the other branches queue nothing.
            _NeueStammdaten.Add(abb);
        }

        /// <summary>
        /// Fills an empty Brie number or description from the matched record and marks the Brie
        /// Geaendert, which tells the caller to save it. An entry with both values and no keys is
        /// left untouched.
        /// </summary>
        protected virtual void _PruefeAktualisiereBrie(Brie brie)
        {
            //prüfe ob es irgenwelche Brie Stammdaten gibt
            if (_BrieKey == null && _AbbKey == null && !string.IsNullOrWhiteSpace(_BrieNr) && !string.IsNullOrWhiteSpace(_BrieBez))
            {
                return;
            }
            //wenn ein Key oder mindestens eine Nummer und Bezeichnung in der Brie hinterlegt sein sollten
            if (_BrieKey == null && _AbbKey != null)
            {
                _BrieKey = _AbbKey;
            }
            if (string.IsNullOrWhiteSpace(_BrieNr))
            {
                _BrieNr = _AbbNr;
            }
            if (string.IsNullOrWhiteSpace(_BrieBez))
            {
                _BrieBez = _AbbBez;
            }
            //die Brie muss für das aktualisieren aktiviert werden.
            brie.Status = ElementStatus.Geaendert;
        }

        /// <summary>
        /// A Brie number is copied to the new record; without one, the record's generated key goes
        /// to the Brie. A missing description becomes "N.N." on both sides, and the Brie is marked
        /// Geaendert whenever it receives a value.
        /// </summary>
        protected virtual void _LegeNeueStammdatenAn(Brie brie)
        {
            T1 abb = _ErstelleNeueAbbildung();

            _SetzeAbbStammdaten(abb);

            if (_BrieKey == null && _AbbKey != null)
            {
                _BrieKey = _AbbKey;
                brie.Status = ElementStatus.Geaendert;
            }

            if (string.IsNullOrWhiteSpace(_BrieNr))
            {
                _BrieNr = _AbbNr;
                brie.Status = ElementStatus.Geaendert;
            }
            else
            {
                _AbbNr = _BrieNr;
            }

            if (string.IsNullOrWhiteSpace(_BrieBez))
            {
                _BrieBez = _Eigenschaft;
                brie.Status = ElementStatus.Geaendert;
            }

            _AbbBez = _BrieBez;

            _NeueStammdaten.Add(abb);
            // Adding the record to the loaded list lets later entries with the same number or
            // description find it instead of creating a duplicate. It also keeps generated keys
            // unique within the run.
            _VorhandeneStammdaten.Add(abb);
        }

        protected virtual void _HoleStammdaten()
        {
            var service = _Service;
            _VorhandeneStammdaten = service.HoleAlle(_ServerParameter);
        }

        /// <summary>
        /// Returns 0 when no table name is set; _TabellenName is not assigned in this class.
        /// </summary>
        protected virtual int _HoleNeuenSchluessel()
        {
            if (!string.IsNullOrEmpty(_TabellenName))
            {
                return _SchluesselGenerator.HoleSchluesselFuer(_ServerParameter, _TabellenName);
            }

            return 0;
        }

        /// <summary>
        /// Combines the first letter of the Brie description with the lowest number not yet used as
        /// a Key. With length 3 the bound is "99", so description "Blau" tries "B1" up to "B98". If
        /// all are taken, the last candidate is returned.
        /// </summary>
        protected virtual string _ErstelleNeuesKennzeichen()
        {
            // No key is made when the Brie already has a number, has no description, or the length
            // is 0.
            if (string.IsNullOrWhiteSpace(_BrieBez) || _MaxKennzeichenLaenge == 0 || !string.IsNullOrWhiteSpace(_BrieNr))
            {
                return string.Empty;
            }

            string kennzeichen = string.Empty;

            int maximaleKennzeichenNummer;

            // Length 1 pads to an empty string, which fails to parse, so the result is empty.
            // Length 2 gives "9" and candidates 1 to 8.
            if(!int.TryParse(kennzeichen.PadRight(_MaxKennzeichenLaenge-1, '9'), out maximaleKennzeichenNummer))
            {
                return string.Empty;
            }

            for (int i = 1; i < maximaleKennzeichenNummer; i++)
            {
                string buchstabe = _BrieBez.Substring(0, 1).ToUpper();

                int test;

                // A description that starts with a digit gets a random letter instead, drawn anew
                // for every candidate number.
                if (int.TryParse(buchstabe, out test))
                {
                    buchstabe = _HoleBuchstabe();
                }

                kennzeichen = string.Concat(buchstabe, i);

                if (_VorhandeneStammdaten.All(cik => cik.Key != kennzeichen))
                {
                    break;
                }
            }

            return kennzeichen;
        }

        private string _HoleBuchstabe()
        {
            var r = new Random();
            // The upper bound of Next is exclusive, so the letter is one of A to Y.
            var c = (char)r.Next(65, 90);
            return c.ToString();
        }

        /// <summary>
        /// Looks up by number first, then by exact description. The description lookup also runs
        /// when a number was given but not found.
        /// </summary>
        protected virtual T1 _SucheAbbildung()
        {
            var gefundeneAbbildung = !string.IsNullOrWhiteSpace(_BrieNr)
                ? _VorhandeneStammdaten.FirstOrDefault(cik => cik.Key == _BrieNr) : default(T1);

            if (!object.Equals(gefundeneAbbildung, null))
            {
                return gefundeneAbbildung;
            }

            return _VorhandeneStammdaten.FirstOrDefault(cik => cik.Bezeichnung == _BrieBez);
        }

        protected bool _NummerInIposVorhanden()
        {
            if (string.IsNullOrWhiteSpace(_BrieNr))
            {
                return false;
            }

            return _VorhandeneStammdaten.Any(cik => cik.Key == _BrieNr);
        }

        protected bool _BezeichnungInIposVorhanden()
        {
            if (string.IsNullOrWhiteSpace(_BrieBez))
            {
                return false;
            }

            return _VorhandeneStammdaten.Any(cik => cik.Bezeichnung == _BrieBez);
        }

        /// <summary>
        /// An entry counts as empty only when its number, description and key are all missing.
        /// </summary>
        protected virtual bool _KeineStammdatenInBrieVorhanden()
        {
            return string.IsNullOrWhiteSpace(_BrieNr) && string.IsNullOrWhiteSpace(_BrieBez) && _BrieKey == null;
        }

        protected virtual bool _StammdatenInBrieUnvollstaendig()
        {
            return string.IsNullOrWhiteSpace(_BrieNr) || string.IsNullOrWhiteSpace(_BrieBez);
        }

        /// <summary>
        /// Unlike _SucheAbbildung, a given number that is not stored counts as absent even if the
        /// description matches.
        /// </summary>
        protected virtual bool _StammdatenVorhanden()
        {
            if (string.IsNullOrWhiteSpace(_BrieNr))
            {
                return _BezeichnungInIposVorhanden();
            }

            return _VorhandeneStammdaten.Any(cik => cik.Key == _BrieNr);
        }

        /// <summary>
        /// True only when the entry has a number that matches no stored key and its description
        /// matches no stored record either.
        /// </summary>
        protected virtual bool _BrieStammdatenInIposNichtVorhanden()
        {
            return !_NummerInIposVorhanden() && !_BezeichnungInIposVorhanden() && !string.IsNullOrWhiteSpace(_BrieNr);
        }

    }
}
