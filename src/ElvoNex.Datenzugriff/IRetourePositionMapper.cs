/*
 * Extends IDatenMapper<RetourePosition> with SpeichereFuerKundenanschreiben, a separate save for
 * one RetourePosition.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IRetourePositionMapper : IDatenMapper<RetourePosition>
    {
        FehlerObjekt SpeichereFuerKundenanschreiben(ServerParameter serverParameter, RetourePosition element);
    }
}
