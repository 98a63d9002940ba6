/*
 * Builds the article list report for one promotion. It checks the parameters and rewrites the sort
 * string through the sort string generator. It then asks the report service for a single report
 * and wraps it in a list.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class AktionArtikellisteErsteller : IAktionArtikellisteErsteller
    {
        private readonly IPmaReportService _PmaReportService;
        private readonly IPmaSortierungStringErzeuger _PmaSortierungStringErzeuger;

        /// <summary>
        /// Wires in the concrete report service and sort string generator. The second constructor
        /// lets other implementations be supplied.
        /// </summary>
        public AktionArtikellisteErsteller() : this(new PmaReportImplementation(), new PmaSortierungStringErzeuger())
        {
        }

        public AktionArtikellisteErsteller(IPmaReportService pmaReportService, IPmaSortierungStringErzeuger pmaSortierungStringErzeuger)
        {
            _PmaReportService = pmaReportService;
            _PmaSortierungStringErzeuger = pmaSortierungStringErzeuger;
        }

        public IList<PmaArtikellisteReport> Erstelle(ServerParameter serverParameter, AktionArtikellisteParameter reportParameter)
        {
            _PruefeParameter(serverParameter, reportParameter);
            // Overwrites the caller's parameter object in place, so the caller sees the generated
            // sort string after the call returns.
            reportParameter.Sortierung = _PmaSortierungStringErzeuger.Erzeuge(reportParameter.Sortierung);

            var ergebnis = _PmaReportService.HoleReportFuer(serverParameter, reportParameter);
            // A missing report yields an empty list rather than null, so callers can always
            // iterate the result.
            if (ergebnis != null)
            {
                return new List<PmaArtikellisteReport>() {ergebnis};
            }
            else
            {
                return new List<PmaArtikellisteReport>();
            }
        }

        private void _PruefeParameter(ServerParameter serverParameter, AktionArtikellisteParameter reportParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
            if (reportParameter == null)
            {
                throw new ArgumentNullException("reportParameter");
            }
            // Zero or a negative key counts as no promotion given.
            if (reportParameter.KeyPmak <= 0)
            {
                throw new ArgumentException("Keine Aktionsnummer.");
            }
        }
    }
}
