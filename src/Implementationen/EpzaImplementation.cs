/*
 * Saves an Epza only if the Fili it references exists, and otherwise returns a FehlerObjekt
 * holding a translated message. The public Speichere logs any exception with the caller's user id
 * and rethrows it. The private _Speichere checks the Fili through the injected Fili service, then
 * hands the element to the mapper.
 */
using System;
using System.ServiceModel;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;
using LogSchreiber = ElvoNex.LogSchreiber;

namespace Implementationen {
    public class EpzaImplementation : ImplementationenBasis<Epza,IEpzaMapper>, IEpzaService {

        private readonly IFiliService _FiliService;

        /// <summary>
        /// The parameterless constructor creates its own EpzaMapper and FiliImplementation.
        /// </summary>
        public EpzaImplementation() : this(new EpzaMapper(), new FiliImplementation()) { }

        public EpzaImplementation(IEpzaMapper mapper, IFiliService filiService) : base(mapper) {
            _FiliService = filiService;
        }

        public EpzaImplementation(IEpzaMapper mapper, IDbSessionFactory sessionFactory) : this(mapper, sessionFactory, new FiliImplementation()) {}

        public EpzaImplementation(IEpzaMapper mapper, IDbSessionFactory sessionFactory, IFiliService filiService) : base(mapper, sessionFactory) {
            _FiliService = filiService;
        }


        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override FehlerObjekt Speichere(ServerParameter parameter, Epza element) {
            try {
                return _Speichere(parameter, element);
            }
            catch (Exception e) {
                LogSchreiber.SchreibeException(e, parameter.UserId);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        private FehlerObjekt _Speichere(ServerParameter parameter, Epza element) {
            // Because of short-circuit evaluation, a key of 0 is rejected without asking the Fili
            // service.
            if (element.epza_key_fili == 0 || !_FiliService.IstFiliVorhanden(parameter, element.epza_key_fili)) {
                return new FehlerObjekt(_Uebersetze(parameter.Sprache, "Die_Filiale_ist_nicht_vorhanden"));
            }

            Mapper.Speichere(parameter, element);
            // A null error result from the mapper becomes an empty FehlerObjekt.
            return Mapper.AktuelleFehlermeldungen ?? new FehlerObjekt();
        }
    }
}
