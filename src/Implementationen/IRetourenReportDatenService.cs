/*
 * Extends IBelegDatenService with a read-only Fehler, builders of RetourenBeleg objects from
 * RetourenBelegparameter and article lists, and two void steps updating reports and filling
 * options into the parameters.
 */
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;
using System.Collections.Generic;

namespace Implementationen
{
    public interface IRetourenReportDatenService : IBelegDatenService
    {
        /// <summary>
        /// Fehler is read-only, and the void methods return no FehlerObjekt of their own.
        /// </summary>
        FehlerObjekt Fehler { get; }
        IList<RetourenBeleg> ErstelleNeueBelegeFuerEinenLieferant(RetourenBelegparameter reportParameter, ServerParameter serverParameter, IList<RetourenBelegartikel> artikel);
        RetourenBeleg ErstelleGedrucktenBelegAus(RetourenBelegparameter reportParameter, ServerParameter serverParameter, IList<RetourenBelegartikel> artikel);
        void AktualisiereReports(ServerParameter serverParameter, IList<RetourenBeleg> belege, RetourenBelegparameter reportParameter);
        void TrageOptionenInRetourenBelegparameterEin(ServerParameter serverParameter, RetourenBelegparameter reportParameter);
    }
}
