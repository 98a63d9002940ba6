/*
 * Assigns each sales price the price-level step it falls into. It loads the mandant's prlp steps
 * sorted by upper VK limit. For each position's Vk, it takes the first step of the same prlg whose
 * limit is at or above the current VK, and writes that step's key, or 0 if none fits.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IPreislagenSetzer
    {
        void SetzePreislagenIn(ServerParameter serverParameter, ObservableCollection<PreisPosition> preisPositionen);
    }

    /// <summary>Setzt in jedem VK die Preislagen-Stufe (prlp) seiner Preislagengruppe, in die sein aktueller VK faellt (keine: 0).</summary>
    public class PreislagenSetzer : IPreislagenSetzer
    {
        private readonly DatenMapper<Prlp> _Mapper = new DatenMapper<Prlp>();

        public void SetzePreislagenIn(ServerParameter serverParameter, ObservableCollection<PreisPosition> preisPositionen)
        {
            var stufen = _Mapper.HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "prlp_mandant", serverParameter.Mandant)
            }).OrderBy(x => x.prlp_vk_bis).ToList();
            foreach (var vk in preisPositionen.Select(x => x.Vk))
            {
                // Because the steps are sorted, this finds the lowest fitting limit. With limits
                // 20, 50 and 100 in one group, a VK of 35 takes the 50 step, while 120 finds none
                // and gets 0.
                var stufe = stufen.FirstOrDefault(x => x.prlp_prlg == vk.arvk_prlg && vk.arvk_vk_akt <= x.prlp_vk_bis);
                vk.arvk_key_prlp = stufe == null ? 0 : stufe.prlp_key_prlp;
            }
        }
    }
}
