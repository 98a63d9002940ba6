/*
 * Finds the Mwst row currently in force for a given mwkz type.
 */
using System;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MwstImplementation : ImplementationenBasis<Mwst, DatenMapper<Mwst>>, IMwstService
    {
        public MwstImplementation() : base(new DatenMapper<Mwst>())
        {
        }

        public Mwst HoleFuerMandantUndMwkzTyp(ServerParameter parameter, short mwkzTyp)
        {
            // The database returns every rate whose code has the given type; in memory, only rates
            // starting at or before now are kept and the latest start wins. For example, starts in
            // two past periods plus one future start give the later past one. No match, or a
            // failed read, gives null.
            return HoleAlleFuerFilter(parameter, Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.SelectIn, "mwst_key_mwkz",
                    "SELECT mwkz_key_mwkz FROM dbo.mwkz WHERE mwkz_mwst_typ = " + mwkzTyp))
                .Where(x => x.mwst_ab <= DateTime.Now).OrderByDescending(x => x.mwst_ab).FirstOrDefault();
        }
    }
}
