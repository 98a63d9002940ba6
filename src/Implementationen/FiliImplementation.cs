/*
 * Branch service with a check whether a branch key exists for the caller and is not deleted.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Die Filialen (fili) des Mandanten.</summary>
    public class FiliImplementation : ImplementationenBasis<Fili, IFiliMapper>, IFiliService
    {
        public FiliImplementation() : base(new FiliMapper())
        {
        }

        public FiliImplementation(IFiliMapper mapper) : base(mapper)
        {
        }

        public FiliImplementation(IFiliMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public bool IstFiliVorhanden(ServerParameter parameter, int keyFili)
        {
            // A key of zero or less is never valid and skips the query.
            if (keyFili <= 0)
            {
                return false;
            }
            // Also requires fili_deldat to be null, so a row that has a deletion date counts as
            // absent.
            return HoleAlleFuerFilter(parameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "fili_key_fili", keyFili),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.IstNull, "fili_deldat")
            }).Any();
        }
    }
}
