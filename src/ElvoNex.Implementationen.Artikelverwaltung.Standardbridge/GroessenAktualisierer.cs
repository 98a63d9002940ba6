/*
 * Turns the size-group fields of Brie rows into Grga master data and then rewrites each Brie's
 * brie_gg to the generated Grga key. For each Brie, _LegeNeueStammdatenAn takes a Grga already
 * queued or already stored with the same origin value. Otherwise it fills the shared booking
 * parameter object and runs the external creator, and it marks the Brie's import as failed when
 * creation does not succeed. _AktualisiereAlle then loads the Grga rows by tenant and queued
 * origin values and maps each one back onto the matching Brie rows in _Liste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class GroessenAktualisierer : BrieStammdatenAktualisiererBasis<Grga, IGrgaService>
    {
        /// <summary>
        /// Executor for the external creator; it is run once for each origin value that is neither
        /// queued nor stored yet.
        /// </summary>
        private readonly IAusfuehrerSwrErzeugeFedasGg
            _AusfuehrerSwrErzeugeFedasGg;

        /// <summary>
        /// One parameter object shared by every creation call, so its three values are overwritten
        /// for each Brie before Execute.
        /// </summary>
        private readonly IBuchungsparameterSwrErzeugeFedasGg
            _BuchungsparameterSwrErzeugeFedasGg;

        /// <summary>
        /// The three Abb properties are plain auto-properties; this class reads and writes the Grga
        /// fields grga_gg_herkunft and grga_gg directly instead.
        /// </summary>
        protected override string _AbbNr
        {
            get; set;
        }

        protected override string _AbbBez
        {
            get; set;
        }

        protected override int? _AbbKey
        {
            get; set;
        }

        /// <summary>
        /// brie_gg holds the origin value until _AktualisiereAlle replaces it with the generated
        /// grga_gg key.
        /// </summary>
        protected override string _BrieNr
        {
            get { return _Brie.brie_gg; }
            set { _Brie.brie_gg = value; }
        }

        protected override string _BrieBez
        {
            get { return _Brie.brie_fedasrefgg; }
            set { _Brie.brie_fedasrefgg = value; }
        }

        /// <summary>
        /// Widens the byte field to int? and keeps null as null; a stored byte 3 reads as 3.
        /// </summary>
        protected override int? _BrieKey
        {
            get
            {
                byte? key = _Brie.brie_fedasherkunft;
                return key == null
                    ? (int?)null
                    : (int?)key.GetValueOrDefault();
            }
            set
            {
                // Convert.ToByte throws OverflowException for values outside 0 to 255.
                _Brie.brie_fedasherkunft = Convert.ToByte(value);
            }
        }

        public GroessenAktualisierer()
            : this(new GrgaImplementation(),
                   new AusfuehrerSwrErzeugeFedasGg(),
                   new BuchungsparameterSwrErzeugeFedasGg())
        {
        }

        public GroessenAktualisierer(
            IGrgaService service,
            IAusfuehrerSwrErzeugeFedasGg ausfuehrerSwrErzeugeFedasGg,
            IBuchungsparameterSwrErzeugeFedasGg
                buchungsparameterSwrErzeugeFedasGg)
            : base(service)
        {
            _AusfuehrerSwrErzeugeFedasGg = ausfuehrerSwrErzeugeFedasGg;
            _BuchungsparameterSwrErzeugeFedasGg =
                buchungsparameterSwrErzeugeFedasGg;
            // Keeps only Brie rows with number, reference and origin all set and a number of at
            // least 4 characters, the same condition as _BrieStammdatenInIposNichtVorhanden.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_gg)
                                    && !string.IsNullOrEmpty(x.brie_fedasrefgg)
                                    && x.brie_fedasherkunft != null
                                    &&
                                    x.brie_gg.Length >= 4;
        }

        protected override bool _KeineStammdatenInBrieVorhanden()
        {
            // True as soon as one of the three fields is missing; for example brie_gg "1234" with
            // a null origin gives true.
            return string.IsNullOrEmpty(_BrieNr)
                   || string.IsNullOrEmpty(_BrieBez)
                   || _BrieKey == null;
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            // Delegates to the same check, so here "incomplete" means all three fields are set and
            // the number has at least 4 characters.
            return _BrieStammdatenInIposNichtVorhanden();
        }

        protected override bool _BrieStammdatenInIposNichtVorhanden()
        {
            // "123" fails on length, while "1234" with reference and origin set passes.
            return !string.IsNullOrEmpty(_BrieNr)
                   && !string.IsNullOrEmpty(_BrieBez)
                   && _BrieKey != null
                   && _BrieNr.Length >=
                   4;
        }

        protected override void _LegeNeueStammdatenAn(Brie brie)
        {
            // An origin value that is already queued adds nothing, so each origin value is handled
            // once per run.
            if (_NeueStammdaten.Any(x => x.grga_gg_herkunft == _BrieNr))
            {
                return;
            }

            // A stored Grga is queued instead of being created again, so _AktualisiereAlle still
            // includes its origin value in the lookup and maps its Brie rows.
            if (_VorhandeneStammdaten.Any(x => x.grga_gg_herkunft == _BrieNr))
            {
                _NeueStammdaten.Add(_VorhandeneStammdaten.FirstOrDefault(
                    x => x.grga_gg_herkunft == _BrieNr));

                return;
            }

            // Must come directly before Execute, because the parameter object still carries the
            // previous Brie's values.
            _SetzeParameterFuerGgErzeuger();

            var fehlerObjekt = _AusfuehrerSwrErzeugeFedasGg.Execute(
                                                               _ServerParameter,
                                                               _BuchungsparameterSwrErzeugeFedasGg)
                                                           .Buchungsfehler;

            // A missing error object counts as failure, the same as a reported error.
            if (fehlerObjekt == null ||
                fehlerObjekt.HatFehler())
            {
                // No Grga is queued in this case, so this Brie's brie_gg keeps its origin value
                // after _AktualisiereAlle.
                _Brie.brie_importstatus = (byte)ImportStatus.ErmittelnFehlgeschlagen;
                _Brie.Status =
                    ElementStatus.Geaendert;
                return;
            }

            _NeueStammdaten.Add(_ErstelleNeueAbbildung());
        }

        private void _SetzeParameterFuerGgErzeuger()
        {
            _BuchungsparameterSwrErzeugeFedasGg.FedasGg =
                _BrieNr;
            _BuchungsparameterSwrErzeugeFedasGg.FedasRefGg =
                _Brie.brie_fedasrefgg;
            // A null origin is sent as 0.
            _BuchungsparameterSwrErzeugeFedasGg.Herkunft =
                _Brie.brie_fedasherkunft
                == null
                    ? (byte)0
                    : _Brie.brie_fedasherkunft.Value;
        }

        protected override Grga _ErstelleNeueAbbildung()
        {
            // Only the origin value is set; the entry serves as a lookup key for the filter in
            // _AktualisiereAlle.
            return new Grga
                   {
                       grga_gg_herkunft = _BrieNr
                   };
        }

        /// <summary>
        /// Loads the Grga rows for all queued origins, then for each one sets grga_gg on every
        /// _Liste row whose brie_gg equals that origin. For example, origin "1234" with grga_gg
        /// "G77" turns brie_gg "1234" into "G77". A null result changes nothing, and the method
        /// returns an empty error object either way.
        /// </summary>
        protected override FehlerObjekt _AktualisiereAlle()
        {
            var filterKriteriums = _Filterkriteriums();
            var aktualisierenswerteGgs =
                _Service.HoleAlleFuerFilter(_ServerParameter,
                                            filterKriteriums);

            if (aktualisierenswerteGgs != null)
            {
                foreach (var aktGg in aktualisierenswerteGgs)
                {
                    // Both values are copied to locals before the lambda captures them.
                    var tmpGgHerkunft = aktGg.grga_gg_herkunft;
                    var tmpNeuerGgKey = aktGg.grga_gg;

                    var passendeBriesUeberGgHerkunft =
                        _Liste.Where(x => x.brie_gg == tmpGgHerkunft);

                    foreach (var brie in passendeBriesUeberGgHerkunft)
                    {
                        brie.brie_gg = tmpNeuerGgKey;
                        brie.Status = ElementStatus.Geaendert;
                    }
                }
            }

            return new FehlerObjekt();
        }

        private List<Filterkriterium> _Filterkriteriums()
        {
            // Distinct removes repeated origin values before they go into the SelectIn criterion.
            var ggHerkuenfte =
                _NeueStammdaten.Select(x => x.grga_gg_herkunft)
                               .Distinct()
                               .ToArray();
            // Restricts the query to the current tenant and to the queued origin values.
            return new List<Filterkriterium>
                   {
                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Manuell,
                                                           Operator.Gleich,
                                                           "grga_mandant",
                                                           _ServerParameter
                                                               .Mandant),
                       Filterkriterium.FilterkriteriumFuer(Filtertyp.Manuell,
                                                           Operator.SelectIn,
                                                           "grga_gg_herkunft",
                                                           ggHerkuenfte)
                   };
        }
    }
}
