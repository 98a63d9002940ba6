using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen
{
    public interface ITrfsReportService
    {
        TrfsReport HoleReportFuer(ServerParameter parameter, TrfsReportParameter reportParameter);

        TrfsReport HoleReportFuerVedes(ServerParameter parameter, List<TrfsPosition> positionen);
    }
}
