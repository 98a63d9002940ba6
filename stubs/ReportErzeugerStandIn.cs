// STAND-IN: replaces the report engine (Telerik trdx / List & Label renderer), which is not rebuilt.
// It writes a plain one-page PDF that holds the report's data (the report name and the serialised
// document parameters the engine would load its data with) as text lines, so a test can read what the job put in.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Reports;

namespace ElvoNex.Stubs
{
    public abstract class ReportErzeugerStandIn : IReportErzeugerService
    {
        public Ergebnis<ReportParameterMailversand> ErzeugePdfAusTrdxFuerMailversand(ServerParameter serverParameter, List<string> belegeParameter, string trdxDateiname, Mkto mkto)
        {
            return _Erzeuge(Path.GetFileNameWithoutExtension(trdxDateiname), belegeParameter, mkto);
        }

        public Ergebnis<ReportParameterMailversand> ErstelleDruckdatenFuerListAndLabelUndDruckeReportFuerMailversand(ServerParameter serverParameter, string belegparameter, Mkto mkto)
        {
            return _Erzeuge(GetType().Name.Replace("MitBelegtexteErzeugerService", string.Empty), new List<string> { belegparameter }, mkto);
        }

        private static Ergebnis<ReportParameterMailversand> _Erzeuge(string reportName, List<string> daten, Mkto mkto)
        {
            if (daten == null || !daten.Any(x => !string.IsNullOrEmpty(x)))
            {
                return Ergebnis<ReportParameterMailversand>.Fehlschlag("Keine Daten fuer den Report " + reportName);
            }
            return Ergebnis<ReportParameterMailversand>.Erfolg(new ReportParameterMailversand
            {
                Betreff = reportName,
                Kopfzeile = mkto?.mkto_name,
                Fusszeile = mkto?.mkto_email,
                RetourenReportPdf = SchreibePdf(new[] { reportName }.Concat(daten).ToList())
            });
        }

        /// <summary>Ein PDF mit einer Seite, eine Textzeile je Eintrag (Helvetica 8pt).</summary>
        public static byte[] SchreibePdf(IList<string> zeilen)
        {
            var inhalt = new StringBuilder("BT /F1 8 Tf 10 TL 30 810 Td\n");
            foreach (var zeile in zeilen)
            {
                inhalt.Append('(').Append((zeile ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
            }
            inhalt.Append("ET");
            var objekte = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + Encoding.GetEncoding(28591).GetByteCount(inhalt.ToString()) + " >>\nstream\n" + inhalt + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var positionen = new List<int>();
            for (var i = 0; i < objekte.Length; i++)
            {
                positionen.Add(Encoding.GetEncoding(28591).GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objekte[i]).Append("\nendobj\n");
            }
            var xref = Encoding.GetEncoding(28591).GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objekte.Length + 1).Append("\n0000000000 65535 f \n");
            positionen.ForEach(x => pdf.Append(x.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objekte.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }
    }

    /// <summary>Stand-in des Reports der Retouren (Retourenbeleg, Kundenanschreiben).</summary>
    public class RetourenReportMitBelegtexteErzeugerService : ReportErzeugerStandIn, IRetourenReportMitBelegtexteErzeugerService
    {
    }

    /// <summary>Stand-in des Bestellbrief-Reports.</summary>
    public class LieferantenbestellungReportMitBelegtexteErzeugerService : ReportErzeugerStandIn, ILieferantenbestellungReportMitBelegtexteErzeugerService
    {
    }
}
