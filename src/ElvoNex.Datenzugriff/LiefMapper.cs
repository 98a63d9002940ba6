using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Lieferanten (dbo.lief) eines Mandanten, bestimmt durch lief_key_lief.</summary>
    public class LiefMapper : StammdatenMapper<Lief>
    {
        private const string _SqlMaxLieferantennummer = "SELECT ISNULL(MAX(lief_lief), 0) FROM dbo.lief WITH (NOLOCK) WHERE lief_mandant = @Mandant";

        public LiefMapper() : base("lief_mandant", "lief_key_lief")
        {
        }

        public decimal ErmittleMaxLieferantennummer(ServerParameter serverParameter)
        {
            _PruefeServerParameter(serverParameter);
            return Convert.ToDecimal(DbZugriff.HoleSkalar(_SqlMaxLieferantennummer, new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } }));
        }
    }
}
