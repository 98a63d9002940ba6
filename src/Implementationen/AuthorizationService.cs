/*
 * Answers whether the caller holds a system right. It queries bere through the base class for rows
 * matching the caller's Editor id and the right name, and returns true only if at least one row
 * comes back.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>Prueft, ob der Benutzer des Aufrufs (ServerParameter.Editor = benu_userid) ein Systemrecht hat: eine Zeile in bere.</summary>
    public class AuthorizationService : ImplementationenBasis<Bere, IBereMapper>, IAuthorizationService
    {
        /// <summary>
        /// The mapper is resolved at runtime by DatenMapperFabrik from the IBereMapper interface.
        /// </summary>
        public AuthorizationService()
            : base(DatenMapperFabrik.Erzeuge<IBereMapper>())
        {
        }

        public AuthorizationService(IBereMapper mapper)
            : base(mapper)
        {
        }

        public bool HatSystemberechtigung(ServerParameter parameter, string recht)
        {
            short userId;
            // With no parameter, or with Editor 0, there is no user, so the answer is false
            // without any query.
            if (parameter == null || (userId = parameter.Editor) == 0)
            {
                return false;
            }

            var filter = new List<Filterkriterium>
            {
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "bere_userid", Wert = userId },
                new Filterkriterium { Filtertyp = Filtertyp.Default, Operator = Operator.Gleich, Tabellenfeld = "bere_recht", Wert = recht }
            };
            var rechte = HoleAlleFuerFilter(parameter, filter);
            // A null result counts the same as no rows.
            return rechte != null && rechte.Any();
        }
    }
}
