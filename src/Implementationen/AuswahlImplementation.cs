/*
 * Service front for selections (Auswahl): loads them by filter through a mapper and hands return
 * processing, invoicing and the default branch lookup to injected helpers. Only
 * HoleAlleZurBearbeitungFuerFilter touches the mapper. It checks its arguments, prepares the
 * mapper for the parameters and queries it, and any exception on that path is logged and turns
 * into an empty collection. The other public methods just delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff.Artikelverwaltung;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AuswahlImplementation : ImplementationenBasis<Auswahl, IAuswahlMapper>, IAuswahlService
    {
        private readonly IAuswahlVerarbeiter _AuswahlVerarbeiter;
        private readonly IErmittlerStandardfiliale _ErmittlerStandardfiliale;

        /// <summary>
        /// The mapper is passed as null, and the factory method
        /// DatenMapperFabrik.Erzeuge&lt;IAuswahlMapper&gt; is stored in _Erzeuge instead of a ready
        /// mapper.
        /// </summary>
        public AuswahlImplementation()
            : this(null, new AuswahlVerarbeiter(), new ErmittlerStandardfiliale())
        {
            _Erzeuge = DatenMapperFabrik.Erzeuge<IAuswahlMapper>;
        }

        public AuswahlImplementation(IAuswahlMapper mapper, IAuswahlVerarbeiter auswahlVerarbeiter, IErmittlerStandardfiliale ermittlerStandardfiliale)
            : base(mapper)
        {
            _AuswahlVerarbeiter = auswahlVerarbeiter;
            _ErmittlerStandardfiliale = ermittlerStandardfiliale;
        }

        /// <summary>
        /// The same as the previous constructor, but also passes a session factory to the base
        /// class.
        /// </summary>
        public AuswahlImplementation(IAuswahlMapper mapper, IDbSessionFactory sessionFactory, IAuswahlVerarbeiter auswahlVerarbeiter, IErmittlerStandardfiliale ermittlerStandardfiliale)
            : base(mapper, sessionFactory)
        {
            _AuswahlVerarbeiter = auswahlVerarbeiter;
            _ErmittlerStandardfiliale = ermittlerStandardfiliale;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<Auswahl> HoleAlleZurBearbeitungFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            try
            {
                _PruefeParameter(parameter, filterkriterien);
                _ErstelleBenoetigtenMapper(parameter);

                return Mapper.HoleAuswahlenFuerFilter(parameter, filterkriterien);
            }
            catch (Exception exc)
            {
                // The user id is logged when the parameters exist, otherwise an empty string.
                LogSchreiber.SchreibeException(exc, parameter == null ? string.Empty : parameter.UserId, "IPOS");

                return new ObservableCollection<Auswahl>();
            }
        }

        private void _PruefeParameter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            if (parameter == null)
            {
                // These exceptions give no parameter name; they are caught and logged by the
                // caller above.
                throw new ArgumentNullException();
            }
            if (filterkriterien == null)
            {
                throw new ArgumentNullException();
            }
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt NehmeAuswahlenZurueck(ServerParameter parameter, IList<Auswahl> auswahlen)
        {
            return _AuswahlVerarbeiter.NehmeAuswahlenZurueck(parameter, auswahlen);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ErgebnisListe ErstelleRechnungenFuer(ServerParameter parameter, IList<Auswahl> auswahlen, int keyFili, bool auswahlenZusammenfassen)
        {
            return _AuswahlVerarbeiter.ErstelleRechnungenFuer(parameter, auswahlen, keyFili, auswahlenZusammenfassen);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Fili HoleStandardfilialeFuerBelege(ServerParameter parameter)
        {
            return _ErmittlerStandardfiliale.HoleStandardfilialeFuerBelege(parameter);
        }
    }
}
