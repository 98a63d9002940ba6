using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GlobaleDefinitionen.Extensions
{
    public static class OptiExtensions
    {
        /// <summary>
        /// Die Option optionsNr des Benutzers (opti_userid: seine Editor-Nummer), sonst die fuer alle Benutzer (opti_userid "0");
        /// bei mehreren die erste der Liste. Ohne solche Option null.
        /// </summary>
        public static Opti ErmittleOptionFuer(IList<Opti> optionen, short optionsNr, short editor)
        {
            var passende = optionen.Where(x => x.opti_option == optionsNr).ToList();
            // Editor 7 matches opti_userid "7" first, then "0". Invariant culture keeps the number
            // text free of culture formatting.
            return passende.FirstOrDefault(x => x.opti_userid == editor.ToString(CultureInfo.InvariantCulture))
                   ?? passende.FirstOrDefault(x => x.opti_userid == "0");
        }
    }
}
