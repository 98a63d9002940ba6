/*
 * Data service for OrderDetail with no logic of its own. All behaviour comes from the base class,
 * using the given mapper (by default a new OrderDetailMapper) and an optional session factory.
 */
namespace Implementationen
{
    using ElvoNex.Datenzugriff;
    using GlobaleDefinitionen;

    public class OrderDetailImplementation : ImplementationenBasis<OrderDetail, IOrderDetailMapper>, IOrderDetailService
    {
        public OrderDetailImplementation() : base(new OrderDetailMapper())
        {
        }

        public OrderDetailImplementation(IOrderDetailMapper mapper) : base(mapper)
        {
        }

        public OrderDetailImplementation(IOrderDetailMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }
    }
}
