using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Bestaende (abes) je Filiale, Artikel, Ausfuehrung und Groesse.</summary>
    public class AbesImplementation : ImplementationenBasis<Abes, IAbesMapper>, IAbesService
    {
        public AbesImplementation() : base(new AbesMapper())
        {
        }

        public AbesImplementation(IAbesMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public Abes ErmittleBestandssummenFuer(ServerParameter parameter, int keyAgru)
        {
            return Mapper.ErmittleBestandssummenFuer(parameter, keyAgru);
        }
    }
}
