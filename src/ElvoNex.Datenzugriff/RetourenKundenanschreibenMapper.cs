using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Daten des Kundenanschreibens einer Retoure (rvwp) mit dem Logo-Dateinamen des Mandanten (mans).</summary>
    public class RetourenKundenanschreibenMapper : DatenMapper<KundenanschreibenReportdaten>, IRetourenKundenanschreibenMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"
SELECT rvwp_key_rvwp         AS KeyRvwp,
       rvwp_gutschriftswert  AS Gutschriftswert,
       mans_brief_firmenlogo AS LogoDateiname
  FROM dbo.rvwp WITH (NOLOCK)
  LEFT JOIN dbo.mans WITH (NOLOCK)
    ON mans_mandant = rvwp_mandant
 WHERE rvwp_mandant = @Mandant " + PlatzhalterWhere;
        }
    }
}
