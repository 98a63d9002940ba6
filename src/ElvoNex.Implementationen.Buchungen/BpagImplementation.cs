using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Dispo-Positionen der Bestellungen (bpag).</summary>
    public class BpagImplementation : ImplementationenBasis<Bpag, IBpagMapper>, IBpagService
    {
        public BpagImplementation() : base(new BpagMapper())
        {
        }

        public BpagImplementation(IBpagMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
