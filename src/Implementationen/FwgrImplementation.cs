/*
 * Looks up the product group (Warengruppe) for a FEDAS key in the client's Fwgr assignments.
 * ErmittleWarengruppeFuer checks the key format first, then checks the parameters, builds a filter
 * on client and key, and takes the first matching row. An invalid key, no match, or a match
 * without a group all give an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using GlobaleDefinitionen;
using System.ServiceModel;

namespace Implementationen
{
    public class FwgrImplementation : ImplementationenBasis<Fwgr, IFwgrMapper>, IFwgrService
    {
        public FwgrImplementation()
            : base(DatenMapperFabrik.Erzeuge<IFwgrMapper>())
        {

        }

        public FwgrImplementation(IFwgrMapper mapper)
            : base(mapper)
        {

        }

        public FwgrImplementation(IFwgrMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {

        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public string ErmittleWarengruppeFuer(ServerParameter parameter, string fedas)
        {
            // The format is checked before the parameters, so an invalid key returns an empty
            // string even when the parameters are null.
            if (!FedasSchluesselIstGueltig(fedas))
            {
                return string.Empty;
            }

            return _ErmittleWarengruppeFuer(parameter, fedas);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public bool FedasSchluesselIstGueltig(string fedas)
        {
            if (!string.IsNullOrEmpty(fedas))
            {
                // Spaces around the key are ignored for the length check: " 123456 " passes, while
                // "12345" and "1234567" do not.
                return fedas.Trim().Length.Equals(6);
            }

            return false;
        }

        private string _ErmittleWarengruppeFuer(ServerParameter parameter, string fedas)
        {
            _PruefeParameter(parameter);

            // The filter uses the key as passed, without trimming.
            List<Filterkriterium> filterkriterien = _ErstelleFilterFuerFedasZuordnungen(parameter, fedas);

            // With more than one matching row, the first one the base query returns wins.
            Fwgr fedasZuordnung = HoleAlleFuerFilter(parameter, filterkriterien)
                .FirstOrDefault();

            if (!_EsExistiertEineGueltigeZuordnung(fedasZuordnung))
            {
                return string.Empty;
            }

            return fedasZuordnung.fwgr_warengrp;
        }

        private bool _EsExistiertEineGueltigeZuordnung(Fwgr fwgr)
        {
            return (fwgr != null && fwgr.fwgr_warengrp != null);
        }

        private List<Filterkriterium> _ErstelleFilterFuerFedasZuordnungen(ServerParameter parameter, string fedas)
        {
            // Both conditions are equality filters: the client of the parameters and the FEDAS
            // key.
            return new List<Filterkriterium>()
            {
                _ErstelleFilterFuer("fwgr_mandant", parameter.Mandant),
                _ErstelleFilterFuer("fwgr_fedas", fedas)
            };
        }

        private Filterkriterium _ErstelleFilterFuer(string feldname, object wert)
        {
            return new Filterkriterium()
            {
                Filtertyp = Filtertyp.Equal,
                Operator = Operator.Gleich,
                Tabellenfeld = feldname,
                Wert = wert
            };
        }

        private void _PruefeParameter(ServerParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
        }
    }
}
