/*
 * Gives service access to Imda records by passing each call unchanged to the mapper held by
 * ImplementationenBasis. The parameterless constructor creates an ImdaMapper. The other
 * constructors take a mapper and, optionally, a session factory for the base class. No method adds
 * checks or error handling, so mapper exceptions reach the caller.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System.Collections.ObjectModel;

namespace Implementationen
{
    public class ImdaImplementation : ImplementationenBasis<Imda, IImdaMapper>, IImdaService, IImplementation<Imda>
    {
        public ImdaImplementation() : base(new ImdaMapper())
        {
        }

        public ImdaImplementation(IImdaMapper mapper) : base(mapper)
        {
        }

        public ImdaImplementation(IImdaMapper mapper, IDbSessionFactory sessionFactory)
            : base(mapper, sessionFactory)
        {
        }

        public ObservableCollection<Imda> HoleAlleFuerNachbearbeitung(ServerParameter serverParameter,
            System.Collections.Generic.IList<Filterkriterium> filter)
        {
            return Mapper.HoleAlleFuerNachbearbeitung(serverParameter, filter);
        }

        /// <summary>
        /// The status and the three numbers are passed through unchanged. The mapper's FehlerObjekt
        /// is returned as it is.
        /// </summary>
        public FehlerObjekt SetzeStatusFuer(ServerParameter serverParameter, byte status, byte importTyp, int importNummer,
            int satzNummer)
        {
            return Mapper.SetzeStatusFuer(serverParameter, status, importTyp, importNummer, satzNummer);
        }

        public int HoleAnzahl(ServerParameter serverParameter)
        {
            return Mapper.HoleAnzahl(serverParameter);
        }
    }
}
