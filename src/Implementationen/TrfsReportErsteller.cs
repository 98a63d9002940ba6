/*
 * Wraps the report service's single report in a list: each method asks the service for one report
 * and returns a one-element list, or an empty list when the service returns null. The default
 * constructor uses TrfsReportImplementation as the service.
 */
using System.Collections.Generic;
using ElvoNex.Implementationen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class TrfsReportErsteller : ITrfsReportErsteller
    {
        private readonly ITrfsReportService _ReportService;

        public TrfsReportErsteller()
            : this(new TrfsReportImplementation())
        {
        }

        public TrfsReportErsteller(ITrfsReportService service)
        {
            _ReportService = service;
        }

        public IList<TrfsReport> Erstelle(ServerParameter serverParameter, TrfsReportParameter reportParameter)
        {
            var report = _ReportService.HoleReportFuer(serverParameter, reportParameter);
            if (report != null)
            {
                return new List<TrfsReport> { report };
            }
            return new List<TrfsReport>();
        }

        /// <summary>
        /// Same wrapping for a report built from the given positions by HoleReportFuerVedes.
        /// </summary>
        public IList<TrfsReport> ErstelleReportFuerSelviro(ServerParameter serverParameter, List<TrfsPosition> positionen)
        {
            var report = _ReportService.HoleReportFuerVedes(serverParameter, positionen);
            if (report != null)
            {
                return new List<TrfsReport> {report};
            }
            return new List<TrfsReport>();
        }
    }
}
