/*
 * Contract of AmplMapper; it adds no members to IDatenMapper<Ampl>.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAmplMapper : IDatenMapper<Ampl>
    {
    }
}
