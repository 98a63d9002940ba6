/*
 * Sorts incoming positions into four sets of search keys by which key fields are filled, sends all
 * four sets to the position service in one call, and keeps the four lists it returns. Every public
 * load method runs the same private sequence: clear the results and the error object, build the
 * keys, query the service, then take over the answer. The erstverteilung flag and the server
 * parameter are kept in fields between calls. The overloads without a server parameter reuse the
 * one last stored, which is null if none was ever passed. If the service answer is null or any of
 * its lists is null, all four result lists stay null and an error is added to Fehler.
 */
namespace ElvoNex.Implementationen.Artikelverwaltung.Auftragsbearbeitung
{
    using System.Collections.Generic;
    using System.Linq;

    using ElvoNex.Resourcen;
    using ElvoNex.WinWa.Artikelverwaltung;

    using global::GlobaleDefinitionen;

    using global::Implementationen;

    public class AnbPositionsLader : IAnbPositionsLader
    {
        /// <summary>
        /// Set once in the constructor and used only in _HolePositionslisten.
        /// </summary>
        private readonly IAnbPositionService _Service;

        /// <summary>
        /// The four key lists below are rebuilt from scratch on every load, so keys from an earlier
        /// call never reach the service.
        /// </summary>
        private IList<AnbAusgewaehltePosition> _SuchpositionenMitAuftrag;

        private IList<AnbAusgewaehltePosition> _SuchpositionenOhneAuftrag;

        private IList<AnbAusgewaehltePosition> _SuchpositionenFuerDesAdv;

        private IList<AnbAusgewaehltePosition> _SuchpositionenFuerNeuenArtikel;

        /// <summary>
        /// Only the overloads that take a ServerParameter overwrite this, so a later call without
        /// one still sends the earlier value.
        /// </summary>
        private ServerParameter _ServerParameter;

        /// <summary>
        /// Decides which way Wareneingang keys are built. Each public entry point sets it before
        /// loading, so no call inherits it from the one before.
        /// </summary>
        private bool _IstErstverteilung
        {
            get; set;
        }

        /// <summary>
        /// Null after a load whose service answer was incomplete. Callers should check Fehler
        /// before using it or the three lists below.
        /// </summary>
        public IList<AnbPosition> ListeDerPositionenMitAuftrag
        {
            get; protected set;
        }

        public IList<AnbPosition> ListeDerPositionenOhneAuftrag
        {
            get; protected set;
        }

        public IList<AnbPosition> ListeDerPositionenFuerDesAdv
        {
            get; protected set;
        }

        public IList<AnbPosition> ListeDerPositionenFuerNeuenArtikel
        {
            get; protected set;
        }

        /// <summary>
        /// Replaced by a fresh object at the start of every load, so errors from earlier loads are
        /// dropped.
        /// </summary>
        public FehlerObjekt Fehler
        {
            get; protected set;
        }

        /// <summary>
        /// Uses AnbPositionImplementation as the service. The other constructor lets a different
        /// IAnbPositionService be injected.
        /// </summary>
        public AnbPositionsLader()
            : this(new AnbPositionImplementation())
        {
        }

        public AnbPositionsLader(IAnbPositionService positionService)
        {
            _Service = positionService;
        }

        /// <summary>
        /// Stores the parameter first, because the overload it calls reads only the field.
        /// </summary>
        public void LadeFuerErstverteilung(ServerParameter serverParameter, IList<AnbPosition> positionen)
        {
            _ServerParameter = serverParameter;
            LadeFuerErstverteilung(positionen);
        }

        public void LadeFuerErstverteilung(IList<AnbPosition> positionen)
        {
            _IstErstverteilung = true;
            _LadeFuer(positionen);
        }

        public void LadeFuer(ServerParameter serverParameter, IList<AnbPosition> positionen)
        {
            _ServerParameter = serverParameter;
            LadeFuer(positionen);
        }

        public void LadeFuer(IList<AnbPosition> positionen)
        {
            _IstErstverteilung = false;
            _LadeFuer(positionen);
        }

        /// <summary>
        /// Order matters: results are cleared before the query, so a failed query leaves null
        /// rather than stale lists, and all key lists must be built before the service receives
        /// them.
        /// </summary>
        private void _LadeFuer(IList<AnbPosition> positionen)
        {
            _Initialisiere();
            _ErstelleSuchParameter(positionen);
            _HolePositionslisten();
        }

        private void _Initialisiere()
        {
            Fehler = new FehlerObjekt();
            ListeDerPositionenMitAuftrag = null;
            ListeDerPositionenOhneAuftrag = null;
            ListeDerPositionenFuerDesAdv = null;
            ListeDerPositionenFuerNeuenArtikel = null;
        }

        /// <summary>
        /// A position whose KeyWkop or KeyWpar is set without the other, or is negative, matches
        /// none of the filters. A position with valid Groessen and DesAdvMenge 0 can land in both
        /// the DesAdv set and the new-article set.
        /// </summary>
        private void _ErstelleSuchParameter(IList<AnbPosition> positionen)
        {
            _ErstelleSuchpositionenFuerWareneingang(positionen);
            _ErstelleSuchpositionenFuerBestellnummer(positionen);
            _ErstelleSuchpositionenFuerDesAdv(positionen);
            _ErstelleSuchpositionenFuerNeueArtikel(positionen);
        }

        private void _ErstelleSuchpositionenFuerWareneingang(IEnumerable<AnbPosition> positionen)
        {
            _SuchpositionenOhneAuftrag = new List<AnbAusgewaehltePosition>();

            if (!_IstErstverteilung)
            {
                _ErstelleSuchpositionFuerWareneingangOhneErstverteilung(positionen);
                return;
            }

            _ErstelleSuchpositionFuerWareneingangMitErstverteilung(positionen);
        }

        /// <summary>
        /// Distinct on the anonymous triple removes repeats. Two positions with the same KeyAgru,
        /// KeyWkop and KeyWpar give one key.
        /// </summary>
        private void _ErstelleSuchpositionFuerWareneingangOhneErstverteilung(IEnumerable<AnbPosition> positionen)
        {
            var wareneingangsPositionen =
                positionen
                    .Where(p => p.KeyWkop > 0 && p.KeyWpar > 0)
                    .Select(p => new { p.KeyAgru, p.KeyWkop, p.KeyWpar })
                    .Distinct()
                    .ToList();

            foreach (var artikelKey in wareneingangsPositionen)
            {
                _SuchpositionenOhneAuftrag.Add(new AnbAusgewaehltePosition
                                    {
                                        KeyAgru = artikelKey.KeyAgru,
                                        KeyWkop = artikelKey.KeyWkop,
                                        KeyWpar = artikelKey.KeyWpar
                                    });
            }
        }

        /// <summary>
        /// There is no Distinct here, so each matching position gives one key. BestellNr with LfdNr
        /// wins when both are positive, and in neither branch is KeyAgru copied.
        /// </summary>
        private void _ErstelleSuchpositionFuerWareneingangMitErstverteilung(IEnumerable<AnbPosition> positionen)
        {
            var wareneingangsPositionen = positionen.Where(p => p.KeyWkop > 0 && p.KeyWpar > 0).ToList();

            foreach (var artikelKey in wareneingangsPositionen)
            {
                if (artikelKey.BestellNr > 0 && artikelKey.LfdNr > 0)
                {
                    _SuchpositionenOhneAuftrag.Add(new AnbAusgewaehltePosition
                    {
                        BestellNr = artikelKey.BestellNr,
                        LaufendeNr = artikelKey.LfdNr
                    });
                }
                else
                {
                    _SuchpositionenOhneAuftrag.Add(new AnbAusgewaehltePosition
                    {
                        KeyWkop = artikelKey.KeyWkop,
                        KeyWpar = artikelKey.KeyWpar
                    });
                }
            }
        }

        private void _ErstelleSuchpositionenFuerBestellnummer(IEnumerable<AnbPosition> positionen)
        {
            _SuchpositionenMitAuftrag = new List<AnbAusgewaehltePosition>();

            var bestellnummernPositionen =
                positionen
                    .Where(p => p.KeyWkop == 0 && p.KeyWpar == 0 && p.BestellNr > 0 && p.LfdNr > 0)
                    .Select(p => new { p.BestellNr, p.LfdNr })
                    .Distinct()
                    .ToList();

            foreach (var artikelSchluessel in bestellnummernPositionen)
            {
                _SuchpositionenMitAuftrag.Add(new AnbAusgewaehltePosition
                {
                    BestellNr = artikelSchluessel.BestellNr,
                    LaufendeNr = artikelSchluessel.LfdNr
                });
            }
        }

        /// <summary>
        /// Builds one entry per distinct Dadk key, each holding the Dadp keys that go with it.
        /// </summary>
        private void _ErstelleSuchpositionenFuerDesAdv(IEnumerable<AnbPosition> positionen)
        {
            _SuchpositionenFuerDesAdv = new List<AnbAusgewaehltePosition>();
            var dadkKeys = _ErzeugeDadkKeyListe(positionen);

            foreach (var dadkKey in dadkKeys)
            {
                var dadpListe = _ErzeugeDadpListe(positionen, dadkKey);

                _SuchpositionenFuerDesAdv.Add(new AnbAusgewaehltePosition
                {
                    KeyDadk = dadkKey,
                    KeyDadpListe = dadpListe
                });
            }
        }

        /// <summary>
        /// Only positions with every order and Wareneingang key at zero and DesAdvMenge 0 count
        /// here. They are deduplicated by KeyAgru alone.
        /// </summary>
        private void _ErstelleSuchpositionenFuerNeueArtikel(IEnumerable<AnbPosition> positionen)
        {
            _SuchpositionenFuerNeuenArtikel = new List<AnbAusgewaehltePosition>();
            var neuePositionen =
                positionen
                    .Where(p => p.KeyWkop == 0 && p.KeyWpar == 0 && p.BestellNr == 0 && p.LfdNr == 0 && p.DesAdvMenge == 0)
                    .Select(p => new { p.KeyAgru })
                    .Distinct()
                    .ToList();

            foreach (var artikelSchluessel in neuePositionen)
            {
                _SuchpositionenFuerNeuenArtikel.Add(new AnbAusgewaehltePosition
                {
                    KeyAgru = artikelSchluessel.KeyAgru
                });
            }
        }

        /// <summary>
        /// A position qualifies only if all of its Groessen have positive KeyDadk and KeyDadp. All
        /// is true for an empty list, so an empty, non-null Groessen passes but adds no keys.
        /// </summary>
        private IEnumerable<int> _ErzeugeDadkKeyListe(IEnumerable<AnbPosition> positionen)
        {
            return
                 positionen
                .Where(p => p.BestellNr == 0 && p.LfdNr == 0 && p.KeyWkop == 0 && p.KeyWpar == 0 && p.Groessen != null && p.Groessen.All(x => x.KeyDadk > 0 && x.KeyDadp > 0))
                .SelectMany(p => p.Groessen)
                .Select(d => d.KeyDadk)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Searches the Groessen of every position, not only those that passed the Dadk filter, and
        /// keeps duplicate Dadp keys in their order of appearance.
        /// </summary>
        private List<int> _ErzeugeDadpListe(IEnumerable<AnbPosition> positionen, int dadkKey)
        {
            var positionsGroese = positionen.Where(z => z.Groessen != null).SelectMany(x => x.Groessen).Where(y => y.KeyDadk == dadkKey);

            if (positionsGroese == null)
            {
                return new List<int>();
            }

            return
                 positionsGroese
                 .Select(pos => pos.KeyDadp)
                 .ToList();
        }

        private void _HolePositionslisten()
        {
            // All four lists are passed even when empty. The service answers with all of its lists
            // in a single object.
            var positionsListen = _Service.HoleAnbPositionsListenFuer(_ServerParameter, _SuchpositionenMitAuftrag, _SuchpositionenOhneAuftrag, _SuchpositionenFuerDesAdv, _SuchpositionenFuerNeuenArtikel);
            _PruefeUndUebernehmeRueckgabeListen(positionsListen);
        }

        /// <summary>
        /// The answer is taken over only as a whole. One missing list rejects all four and records
        /// the resource message AuftragsbearbeitungAktualisierungsFehler.
        /// </summary>
        private void _PruefeUndUebernehmeRueckgabeListen(AnbPositionsListen positionsListen)
        {
            if (positionsListen != null &&
                positionsListen.PositionenMitAuftrag != null &&
                positionsListen.PositionenOhneAuftrag != null &&
                positionsListen.PositionenFuerDesAdv != null &&
                positionsListen.PositionenFuerNeuenArtikel != null)
            {
                _UebernehmeRueckgabeListen(positionsListen);
                return;
            }

            Fehler.AddRange(new FehlerObjekt(StaticsResourcen.Resourcen["AuftragsbearbeitungAktualisierungsFehler"], null));
        }
        /// <summary>
        /// The returned list objects are assigned directly, so the caller and the service answer
        /// hold the same instances.
        /// </summary>
        private void _UebernehmeRueckgabeListen(AnbPositionsListen positionsListen)
        {
            ListeDerPositionenMitAuftrag = positionsListen.PositionenMitAuftrag;
            ListeDerPositionenOhneAuftrag = positionsListen.PositionenOhneAuftrag;
            ListeDerPositionenFuerDesAdv = positionsListen.PositionenFuerDesAdv;
            ListeDerPositionenFuerNeuenArtikel = positionsListen.PositionenFuerNeuenArtikel;
        }
    }
}
