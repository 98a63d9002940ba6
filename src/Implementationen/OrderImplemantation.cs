/*
 * Data service for Order built on the shared base class. The default constructor creates an
 * OrderMapper; the others take a mapper and, optionally, a session factory.
 */
using System.Collections.ObjectModel;

namespace Implementationen
{
    using ElvoNex.Datenzugriff;
    using GlobaleDefinitionen;

    public class OrderImplemantation : ImplementationenBasis<Order, IOrderMapper>, IOrderService
    {
        public OrderImplemantation() : base(new OrderMapper())
        {
        }

        public OrderImplemantation(IOrderMapper mapper) : base(mapper)
        {
        }

        public OrderImplemantation(IOrderMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        /// <summary>
        /// Passes the filter straight to the mapper and returns its collection unchanged.
        /// </summary>
        public ObservableCollection<Order> HoleAlleFuerParameter(ServerParameter serverParameter, OrderFilterParameter parameter)
        {
            return Mapper.HoleAlleFuerParameter(serverParameter, parameter);
        }
    }
}
