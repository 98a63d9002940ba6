using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Implementation des IPmvkService.
    /// </summary>
    public class PmvkImplementation : ImplementationenBasis<Pmvk, IPmvkMapper>, IPmvkService
    {
        /// <summary>
        /// Der Standard Konstruktor, der den Standard-Mapper nutzt.
        /// </summary>
        public PmvkImplementation() : base(new PmvkMapper())
        {
        }

        /// <summary>
        /// Der Standard Konstruktor, mit dem Übergabe des Mappers, der zu nutzen ist.
        /// </summary>
        /// <param name="mapper">Der Mapper, der genutzt werden soll.</param>
        public PmvkImplementation(IPmvkMapper mapper) : base(mapper)
        {
        }

        /// <summary>
        /// Der Konstruktor, mit dem Übergabe des Mappers, der zu nutzen ist, sowie der Session-Factory, die genutzt werden soll.
        /// </summary>
        /// <param name="mapper">Der Mapper, der genutzt werden soll.</param>
        /// <param name="sessionFactory">Die IDbSessionFactory Implementierung.</param>
        public PmvkImplementation(IPmvkMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
