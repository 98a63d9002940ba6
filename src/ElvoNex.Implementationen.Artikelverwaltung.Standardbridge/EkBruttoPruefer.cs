/*
 * Passes when brie_ek_brutto is above zero. Otherwise it returns the ResourcenManager text, so
 * ResourcenManager must be set before Pruefe.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge {

    public class EkBruttoPruefer : BriePrueferBasis {
        public EkBruttoPruefer() {
            Typ = StandardbridgePruefer.EKBruttoPruefer;
        }

        public override string Pruefe(Brie brie) {
            _Init();
            if (brie.brie_ek_brutto > 0)
                return string.Empty;

            return ResourcenManager["EswurdekeinEKBruttoangegeben"];
        }
    }
}
