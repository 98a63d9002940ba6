/*
 * Adds a settable AktuelleFehlermeldungen error holder to the Epza mapper.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IEpzaMapper : IDatenMapper<Epza>
    {
        FehlerObjekt AktuelleFehlermeldungen { get; set; }
    }
}
