/*
 * Declares two report builders returning TrfsReport lists, one from TrfsReportParameter and one
 * from a concrete List of TrfsPosition rather than an IList.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using Implementationen;

namespace Implementationen
{
    public interface ITrfsReportErsteller
    {
        IList<TrfsReport> Erstelle(ServerParameter serverParameter, TrfsReportParameter reportParameter);
        IList<TrfsReport> ErstelleReportFuerSelviro(ServerParameter serverParameter, List<TrfsPosition> positionen);
    }
}
