/*
 * Document position service; its one query tells whether positions not yet done still refer to an
 * article group key.
 */
using System.Linq;
using GlobaleDefinitionen;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class BlgpImplementation : ImplementationenBasis<Blgp, IBlgpMapper>, IBlgpService
    {
        public BlgpImplementation() : base(new BlgpMapper()) { }

        public bool EsExistierenOffeneBelegeFuer(ServerParameter parameter, int keyAgru)
        {
            // Both criteria are UndVerknuepft: blgp_key_agru equals keyAgru and blgp_erledigt is
            // false. Any matching row makes the method return true.
            var filter = Filterkriterium.FilterkriterienFuer<Blgp>(Filtertyp.UndVerknuepft, Operator.Gleich, x => x.blgp_key_agru, keyAgru);
            filter.Add(new Filterkriterium { Filtertyp = Filtertyp.UndVerknuepft, Operator = Operator.Gleich, Tabellenfeld = "blgp_erledigt", Wert = false });
            return HoleAlleFuerFilter(parameter, filter).Any();
        }
    }
}
