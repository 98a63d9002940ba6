/*
 * Common base for value calculators that fill an article's key figures through a list of per-field
 * calculators. FuegeKennzahlenBerechnerDenWerteBerechnerHinzu grows that list one field name at a
 * time and reuses a calculator that already covers the field. Subclasses decide how a calculator
 * is created and how SetzeWerteIn runs them. _ErmittelBenoetigeteOptionen collects the option keys
 * the calculators ask for and loads their values through the IOptiService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using ElvoNex.GlobaleDefinitionen.Basis;
using ElvoNex.GlobaleDefinitionen.Basis.Nhibernate;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public abstract class WerteBerechnerBasis : IWerteBerechner
    {
        private readonly IOptiService _OptiService;
        /// <summary>
        /// Each subclass constructor creates this list; the base never initialises it, yet every
        /// method here reads it.
        /// </summary>
        protected List<IArtikelKennzahlenBerechner> _ArtikelKennzahlenBerechner;
        protected IFabrik _BerechnerFabrik;
        protected ServerParameter _ServerParameter;

        /// <summary>
        /// Replaced on each _ErmittelBenoetigeteOptionen call by the calculators' option keys in
        /// list order, with duplicates kept.
        /// </summary>
        public IList<short> BenoetigteOptionen { get; set; }

        protected WerteBerechnerBasis(IOptiService optiService)
        {
            _OptiService = optiService;
        }

        public abstract void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel);
        protected abstract IArtikelKennzahlenBerechner _ErstelleArtikelKennzahlenBerechner(string feldname);

        public virtual bool FuegeKennzahlenBerechnerDenWerteBerechnerHinzu(string feldname)
        {
            // Returns true without adding anything when an existing calculator already covers the
            // field, so one calculator can serve several field names. False means no calculator
            // could be created for the field.
            if (_ArtikelKennzahlenBerechner.Any(x => x.ExistiertBerechnungFuer(feldname)))
                return true;

            IArtikelKennzahlenBerechner artikelKArtikelKennzahlenBerechner =
                _ErstelleArtikelKennzahlenBerechner(feldname);

            if (artikelKArtikelKennzahlenBerechner == null)
                return false;

            _ArtikelKennzahlenBerechner.Add(artikelKArtikelKennzahlenBerechner);

            return true;
        }

        protected Dictionary<short, string> _ErmittelBenoetigeteOptionen(ServerParameter serverParameter)
        {
            var optionen = new Dictionary<short, string>();
            // Must be set before _ErmittelOptionswerte runs, because that method uses it for the
            // service call and for logging.
            _ServerParameter = serverParameter;
            _ErmittelOptionen();

            if (!BenoetigteOptionen.Any())
                return optionen;

            // Keys are joined with commas and no spaces, so 12, 15 and 20 become "12,15,20".
            string optionsFilter = string.Join(",", BenoetigteOptionen);
            _ErmittelOptionswerte(optionsFilter, optionen);
            return optionen;
        }

        private void _ErmittelOptionswerte(string optionsfilter,
            Dictionary<short, string> optionen)
        {
            // If the service call fails, the error is logged and the dictionary keeps whatever was
            // added so far, possibly nothing. A key returned twice makes Add throw, and that error
            // is caught the same way.
            try
            {
                var ausgewerteteOptionen = _OptiService.HoleOptionenMitKeyListeFuer(_ServerParameter, optionsfilter);

                foreach (Opti opti in ausgewerteteOptionen)
                {
                    optionen.Add(opti.opti_option, opti.opti_wert);
                }
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter == null ? "User" : _ServerParameter.UserId,
                    "IPOS");
            }
        }

        private void _ErmittelOptionen()
        {
            BenoetigteOptionen = new List<short>();
            foreach (IArtikelKennzahlenBerechner artikelKennzahlenBerechner in _ArtikelKennzahlenBerechner)
            {
                IList<short> optionen = artikelKennzahlenBerechner.BenoetigteOptionen;
                if (optionen != null && optionen.Any())
                {
                    BenoetigteOptionen.AddRange(optionen);
                }
            }
        }

        protected bool _EsGibtKeinenArtikelKennzahlenberechner()
        {
            // A null list counts as having no calculators.
            return _ArtikelKennzahlenBerechner != null ? _ArtikelKennzahlenBerechner.Count.Equals(0) : true;
        }
    }
}
