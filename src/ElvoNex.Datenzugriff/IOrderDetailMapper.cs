/*
 * Mapper contract for OrderDetail, with no members beyond IDatenMapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IOrderDetailMapper : IDatenMapper<OrderDetail>
    {
    }
}
