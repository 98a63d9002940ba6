/*
 * Writes the per-branch minimum and maximum order quantities from an ArtikelNosInfo into Abes
 * records within one database transaction. UebertrageMengenInDieAbes validates its inputs, stores
 * them in fields and loads all Abes rows for the article keys. It then hands a delegate to the
 * session's FuehreInTransaktionAus. The delegate re-initialises the Abes service with the
 * transaction's database access. For each quantity entry it finds the row matching branch key and
 * PosRef, or creates one, merges the quantities through the quantity checker and saves the row.
 * The first error ends the loop and is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class NosArtikelAbesAktualisierer : INosArtikelAbesAktualisierer
    {
        private ObservableCollection<Abes> _AbesListe;
        private readonly IAbesService _AbesService;
        private ArtikelNosInfo _ArtikelNosInfo;
        private ServerParameter _ServerParameter;
        private readonly IDbSessionFactory _SessionFactory;
        private readonly INosMengenPruefer _NosMengenPruefer;
        private int _KeyAgru;
        private byte _KeyAaus;

        private IDbSession _DbSession;
        /// <summary>
        /// Created from the factory on first read and then reused for the lifetime of this
        /// instance; the setter replaces it.
        /// </summary>
        private IDbSession DbSession
        {
            get
            {
                return _DbSession ??
                       (_DbSession = _SessionFactory.CreateSession());
            }
            set { _DbSession = value; }
        }

        public NosArtikelAbesAktualisierer() 
            : this(new AbesImplementation(),
                new DbSessionFactory(),
                new NosMengenPruefer())
        {}

        public NosArtikelAbesAktualisierer(
            IAbesService abesService, 
            IDbSessionFactory sessionFactory,
            INosMengenPruefer nosMengenPruefer)
        {
            _AbesService = abesService;
            _SessionFactory = sessionFactory;
            _NosMengenPruefer = nosMengenPruefer;
        }

        /// <summary>
        /// Validation throws before any database access, and it must run first because the filter
        /// and new rows use the keys it stores in fields.
        /// </summary>
        public FehlerObjekt UebertrageMengenInDieAbes(ServerParameter serverParameter, ArtikelNosInfo artikelNosInfo)
        {
            _PruefServerparameter(serverParameter);
            _PruefeArtikelNosInfo(artikelNosInfo);
            _HoleAlleAbesFuerArtikel();
            // The helper only returns the delegate; the session runs it and passes back the
            // FehlerObjekt the delegate produces.
            return DbSession.FuehreInTransaktionAus(_UebertrageMengenUndSpeichereAbesInTransaktion());
        }

        public void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            _AbesService.InitialisiereImplementation(dbZugriff);
        }

        private Func<IDbZugriff, FehlerObjekt> _UebertrageMengenUndSpeichereAbesInTransaktion()
        {
            return dbZugriff =>
            {
                // The service is switched to the access handed in by the transaction, so the saves
                // in the loop use that access rather than the one from
                // InitialisiereImplementation.
                _InitialisiereImplementationenMitDbZugriff(dbZugriff);
                foreach (var menge in _ArtikelNosInfo.Mengen)
                {
                    var fehlerObjekt = _AktualisiereAbes(menge);
                    // Entries after the first failing one are not processed.
                    if(fehlerObjekt.HatFehler())
                        return fehlerObjekt;
                }
                return new FehlerObjekt();
            };
        }

        private void _InitialisiereImplementationenMitDbZugriff(IDbZugriff dbZugriff)
        {
            _AbesService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Looks up or creates the row, merges the quantities, and saves only if the merge reported
        /// no error.
        /// </summary>
        private FehlerObjekt _AktualisiereAbes(ArtikelInfoNosMengen menge)
        {
            var abes = _HoleAbesAusListe(menge);
            var fehlerObjekt = _AktualisiereAbes(abes,menge);
            if (fehlerObjekt.HatFehler())
                return fehlerObjekt;
            return _SpeichereAbes(abes);
        }

        private void _HoleAlleAbesFuerArtikel()
        {
            // The rows are read before the transaction starts, filtered by article keys only;
            // matching to branches happens in memory.
            _AbesListe = _AbesService.HoleAlleFuerFilter(_ServerParameter, _ErstelleAbesFilter());
        }

        /// <summary>
        /// A null list or a missing match both lead to a new row. For example, with stored rows for
        /// branch 3/PosRef 1, an entry for branch 3/PosRef 1 updates that row, while branch
        /// 5/PosRef 1 gets a new row with min and max 0.
        /// </summary>
        private Abes _HoleAbesAusListe(ArtikelInfoNosMengen menge)
        {
            if(_AbesListe == null)
                return _ErstelleNeuenAbesSatz(menge);
            return _AbesListe.FirstOrDefault(wert =>
                wert.abes_key_fili == menge.KeyFili
                && wert.abes_pos_ref == menge.PosRef) ?? _ErstelleNeuenAbesSatz(menge);
        }

        /// <summary>
        /// Each bound comes from the checker, given the incoming and the stored value. If the
        /// checker says min and max do not fit together, an error naming both values and the keys
        /// is returned, and the row is neither changed nor saved.
        /// </summary>
        private FehlerObjekt _AktualisiereAbes(Abes abes, ArtikelInfoNosMengen menge)
        {
            var maxBest = _NosMengenPruefer.LiefereWertGroesser0(menge.MaxMenge, abes.abes_max_best);
            var minBest = _NosMengenPruefer.LiefereWertGroesser0(menge.MinMenge, abes.abes_min_best);


            if (_NosMengenPruefer.PassenMinUndMaxNichtZusammen(minBest,maxBest))
            {
                var meldung = string.Format("Die MinMenge {0} passt nicht zur MaxMenge {1} für ArtikeKey {2}, FilialKey {3}, PosRef {4}",
                    minBest,
                    maxBest,
                    abes.abes_key_agru,
                    abes.abes_key_fili,
                    abes.abes_pos_ref);
                return new FehlerObjekt(meldung);
            }

            _SetzeAbesWerte(abes, maxBest, minBest);

            return new FehlerObjekt();
        }

        /// <summary>
        /// Both edit dates get the same timestamp. New rows keep status Neu, while loaded rows
        /// become Geaendert, so the service can tell inserts from updates.
        /// </summary>
        private static void _SetzeAbesWerte(Abes abes, decimal? maxBest, decimal? minBest)
        {
            abes.abes_editdat = DateTime.Now;
            abes.abes_editdat_nos = abes.abes_editdat;
            abes.abes_max_best = maxBest;
            abes.abes_min_best = minBest;
            if (abes.Status != ElementStatus.Neu)
                abes.Status = ElementStatus.Geaendert;
        }

        private FehlerObjekt _SpeichereAbes(Abes abes)
        {
            return _AbesService.Speichere(_ServerParameter, abes);
        }

        /// <summary>
        /// A new row starts with 0 for min and max, so the checker sees 0 as the stored value; the
        /// mandant comes from the server parameters.
        /// </summary>
        private Abes _ErstelleNeuenAbesSatz(ArtikelInfoNosMengen menge)
        {
            var neuerAbes = new Abes
                {
                    abes_mandant = _ServerParameter.Mandant,
                    abes_key_aaus = _KeyAaus,
                    abes_key_agru = _KeyAgru,
                    abes_key_fili = menge.KeyFili,
                    abes_pos_ref = menge.PosRef,
                    abes_min_best = 0,
                    abes_max_best = 0,
                    abes_editdat = DateTime.Now,
                    abes_editdat_nos = DateTime.Now,
                    Status = ElementStatus.Neu
                };
            return neuerAbes;
        }

        private List<Filterkriterium> _ErstelleAbesFilter()
        {
            return new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.StandardFilter,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "abes_key_agru",
                    Wert = _KeyAgru
                },
                new Filterkriterium
                {
                    Filtertyp = Filtertyp.StandardFilter,
                    Operator = Operator.Gleich,
                    Tabellenfeld = "abes_key_aaus",
                    Wert = _KeyAaus
                }
            };
        }

        /// <summary>
        /// A null info throws ArgumentNullException and an info reported as invalid throws
        /// ArgumentException; otherwise its article keys are copied into fields for the filter and
        /// for new rows.
        /// </summary>
        private void _PruefeArtikelNosInfo(ArtikelNosInfo artikelNosInfo)
        {
            if(artikelNosInfo == null)
                throw new ArgumentNullException("artikelNosInfo");
            if (artikelNosInfo.IstDieInfoUngueltig())
                throw new ArgumentException("Ungültge ArtikelNosInfo bei NosArtikelAbesAktualisierer");
            _ArtikelNosInfo = artikelNosInfo;
            _KeyAgru = artikelNosInfo.KeyAgru;
            _KeyAaus = artikelNosInfo.KeyAaus;
        }

        private void _PruefServerparameter(ServerParameter serverParameter)
        {
            if(serverParameter == null)
                throw new ArgumentNullException("serverParameter");
            _ServerParameter = serverParameter;
        }
    }
}
