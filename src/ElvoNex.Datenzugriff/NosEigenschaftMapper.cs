using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Liest je Ausfuehrung (aaus) das NOS-Kennzeichen und die NOS-Eigenschaft aus attr; gespeichert wird ueber attr und aaus.</summary>
    public class NosEigenschaftMapper : DatenMapper<NosEigenschaft>, INosEigenschaftMapper
    {
        protected override void _DefiniereGenerierteSqlStatements()
        {
            _SqlSelectAlle = @"SELECT * FROM (SELECT aaus_key_agru AS agru_key_agru, aaus_key_aaus, COALESCE(aaus_nos_aktiv, false) AS aaus_NOS_Aktiv, attr_noei_eigenschaft AS noei_eigenschaft
  FROM dbo.aaus
  LEFT JOIN dbo.attr ON attr_mandant = aaus_mandant AND attr_key_agru = aaus_key_agru AND attr_key_aaus = aaus_key_aaus
 WHERE aaus_mandant = @Mandant) n WHERE 1 = 1 " + PlatzhalterWhere;
        }
    }
}
