/*
 * Reads shop-window articles for a date from a web proxy and creates a new Sarz record for each
 * EAN of each article whose key is not yet assigned. All new records are saved in one
 * SpeichereListe call. Aktualisiere first stores the parameter in a field, then loads the existing
 * assignments, then walks the import. The private helpers share the fields _Parameter,
 * _ZugeordneteArtikel and _GeaenderteArtikel instead of passing values along. A null or empty
 * import ends the run early without loading or saving anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using Implementationen.EDI;

namespace Implementationen.Schaufenster
{
    public class SchaufensterArtikelAktualisierer : ISchaufensterArtikelAktualisierer
    {
        #region Felder

        private readonly IWebArtikelProxy _WebArtikelProxy;
        private readonly ISarzService _SarzService;
        /// <summary>
        /// Set only by _PruefeParameter; the loading and saving helpers read it, so the check must
        /// run before them.
        /// </summary>
        private ServerParameter _Parameter;
        /// <summary>
        /// Existing assignments, loaded once per run and compared against import articles by
        /// article key only.
        /// </summary>
        private IList<Sarz> _ZugeordneteArtikel;
        /// <summary>
        /// Collects the new Sarz entries of one run; _Aktualisiere recreates it, so entries never
        /// carry over between runs.
        /// </summary>
        private IList<Sarz> _GeaenderteArtikel;

        #endregion

        #region Konstruktor

        /// <summary>
        /// The default constructor obtains both services from WebServiceFabrik.
        /// </summary>
        public SchaufensterArtikelAktualisierer() : this(WebServiceFabrik.Invoke().Erzeuge<IWebArtikelProxy>(), WebServiceFabrik.Invoke().Erzeuge<ISarzService>())
        {

        }

        public SchaufensterArtikelAktualisierer(IWebArtikelProxy webArtikelProxy, ISarzService sarzService)
        {
            _WebArtikelProxy = webArtikelProxy;
            _SarzService = sarzService;
        }

        #endregion

        #region Implementation of ISchaufensterArtikelAktualisierer

        public FehlerObjekt Aktualisiere(ServerParameter parameter, DateTime datum)
        {
            _PruefeParameter(parameter);
            var schaufensterartikel = _WebArtikelProxy.HoleSchaufensterArtikel(parameter, datum);
            if (_EsWurdenKeineSchaufensterArtikelGefunden(schaufensterartikel))
            {
                return new FehlerObjekt();
            }

            // Must follow _PruefeParameter, because the load reads _Parameter.
            _LadeBereitsZugeordneteSchaufensterArtikel();
            
            return _Aktualisiere(schaufensterartikel);
        }

        /// <summary>
        /// When something changed, only the save result is returned, and the errors gathered in the
        /// loop are not merged into it.
        /// </summary>
        private FehlerObjekt _Aktualisiere(SchaufensterArtikelImport schaufensterartikel)
        {
            var fehlerObjekt = new FehlerObjekt();
            _GeaenderteArtikel = new List<Sarz>();
            foreach (var artikel in schaufensterartikel.ArtikelListe)
            {
                fehlerObjekt.AddRange(_AktualisiereArtikel(artikel));
            }

            if (_IstGeaendertArtikelVorhanden() == false)
            {
                return fehlerObjekt;
            }

            return _SarzService.SpeichereListe(_Parameter, _GeaenderteArtikel);
        }

        private FehlerObjekt _AktualisiereArtikel(Sfia artikel)
        {
            var fehlerObjekt = new FehlerObjekt();
            // An article counts as assigned when any existing Sarz has its key, and then none of
            // its EANs are added. Example: key 7 with EANs A and B adds two entries if no Sarz has
            // key 7, else none.
            if (_ArtikelWurdeBereitsZugeordnet(artikel))
            {
                return fehlerObjekt;
            }
            // _ZugeordneteArtikel is not updated here. An unassigned key that appears twice in the
            // import therefore adds its EANs twice, and each duplicate EAN in one article adds its
            // own entry.
            foreach (var ean in artikel.Eans)
            {
                _FuegeArtikelHinzu(artikel.Key, ean);
            }

            return fehlerObjekt;
        }

        private void _FuegeArtikelHinzu(int key, string ean)
        {
            var sarz = new Sarz()
            {
                Status = ElementStatus.Neu,
                sarz_key_wart = key,
                sarz_ean = ean
            };
            // Only the key, the EAN and the Neu status are set on the new record.
            _GeaenderteArtikel.Add(sarz);
        }

        private bool _IstGeaendertArtikelVorhanden()
        {
            return _GeaenderteArtikel.Any();
        }

        private bool _ArtikelWurdeBereitsZugeordnet(Sfia artikel)
        {
            return _ZugeordneteArtikel.Any(x => x.sarz_key_wart == artikel.Key);
        }

        private void _LadeBereitsZugeordneteSchaufensterArtikel()
        {
            _ZugeordneteArtikel = _SarzService.HoleZugeordneteArtikel(_Parameter);
        }

        private bool _EsWurdenKeineSchaufensterArtikelGefunden(SchaufensterArtikelImport schaufensterartikel)
        {
            // A missing import object, a missing list and an empty list are all treated as nothing
            // found.
            return schaufensterartikel == null || schaufensterartikel.ArtikelListe == null || schaufensterartikel.ArtikelListe.Count == 0;
        }

        private void _PruefeParameter(ServerParameter parameter)
        {
            if (parameter == null)
            {
                // The check throws before any service call, so a null parameter never reaches the
                // proxy.
                throw new ArgumentNullException(nameof(parameter));
            }
            _Parameter = parameter;
        }

        #endregion
    }
}
