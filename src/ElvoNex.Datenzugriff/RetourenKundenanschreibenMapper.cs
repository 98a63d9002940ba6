/*
 * Defines the select for a return position's customer letter: the credit value from dbo.rvwp, the
 * mandant's logo file name from mans, and the customer address from adre reached through kund.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Daten des Kundenanschreibens einer Retoure (rvwp) mit dem Logo-Dateinamen des Mandanten (mans).</summary>
    public class RetourenKundenanschreibenMapper : DatenMapper<KundenanschreibenReportdaten>, IRetourenKundenanschreibenMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            // All joins are LEFT JOINs, so a position without customer or address still yields a
            // row, with NULL address fields.
            _SqlSelectAlle = @"
SELECT rvwp_key_rvwp         AS KeyRvwp,
       rvwp_gutschriftswert  AS Gutschriftswert,
       mans_brief_firmenlogo AS LogoDateiname,
       adre_anrede           AS KundeAnrede,
       adre_name1            AS KundeName,
       adre_strasse          AS KundeStrasse,
       adre_plz              AS KundePlz,
       adre_ort              AS KundeOrt
  FROM dbo.rvwp WITH (NOLOCK)
  LEFT JOIN dbo.mans WITH (NOLOCK)
    ON mans_mandant = rvwp_mandant
  LEFT JOIN dbo.kund WITH (NOLOCK)
    ON kund_mandant = rvwp_mandant AND kund_key_kund = rvwp_key_kund
  LEFT JOIN dbo.adre WITH (NOLOCK)
    ON adre_key_adre = kund_key_adre
 WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
