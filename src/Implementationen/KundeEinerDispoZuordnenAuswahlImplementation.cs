/*
 * Serves KundeEinerDispoZuordnenAuswahl records over WCF by passing every request to a mapper held
 * by the base class. The parameterless constructor creates a default mapper.
 * InitialisiereImplementation hands the database access to the base class and then has the mapper
 * load its article price options.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class KundeEinerDispoZuordnenAuswahlImplementation :
        ImplementationenBasis<KundeEinerDispoZuordnenAuswahl, IKundeEinerDispoZuordnenAuswahlMapper>,
        IKundeEinerDispoZuordnenAuswahlService
    {

        public KundeEinerDispoZuordnenAuswahlImplementation() 
            : this(new KundeEinerDispoZuordnenAuswahlMapper()) { }

        public KundeEinerDispoZuordnenAuswahlImplementation(IKundeEinerDispoZuordnenAuswahlMapper mapper) 
            : base( mapper) { }
        
        public KundeEinerDispoZuordnenAuswahlImplementation(IKundeEinerDispoZuordnenAuswahlMapper mapper, IDbSessionFactory sessionFactory) 
            : base(mapper, sessionFactory) { }
        
        public override void InitialisiereImplementation(IDbZugriff dbZugriff)
        {
            base.InitialisiereImplementation(dbZugriff);
            // Called after the base initialisation, so the price options are loaded with the same
            // dbZugriff the base class was just given.
            Mapper.InitialisiereArtikelpreisOptionen(dbZugriff);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public IList<KundeEinerDispoZuordnenAuswahl> HoleAuswahlenFuer(ServerParameter serverParameter, IList<int> keyDikuListe)
        {
            // Does no processing of its own: the result, including for an empty or null key list,
            // is whatever the mapper returns.
            return Mapper.HoleAuswahlenFuer(serverParameter, keyDikuListe);
        }
    }
}
