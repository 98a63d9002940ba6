/*
 * Finds a markup factor for a purchase price. KalkulationsErmittler loads the mandant's kalk rows
 * and keeps those of the given supplier and product group plus the general ones (supplier 0, empty
 * group). KalkulationSucher gets that list and the same supplier and group. From the rows whose EK
 * limit covers the price, it picks the most specific one and returns 0 when none fits.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKalkulationsErmittler
    {
        IList<Kalk> ErmittleKalkulationFuer(ServerParameter serverParameter, int keyLief, string warengruppe);
    }

    public interface IKalkulationSucher
    {
        IList<Kalk> Kalkulationen { get; set; }
        int Lieferant { get; set; }
        string Warengruppe { get; set; }
        KalkulationsBerechnungsart KalkulationsBerechnungsArt { get; set; }

        VkKalkulation SucheVkKalkulationenFuer(decimal ekBrutto, decimal ekNetto);
    }

    /// <summary>Die gefundene Kalkulation (0: keine).</summary>
    public class VkKalkulation
    {
        public decimal Kalkulation { get; set; }
    }

    /// <summary>Die Kalkulationen (kalk) des Lieferanten und der Warengruppe, samt denen fuer alle (0 bzw. leer).</summary>
    public class KalkulationsErmittler : IKalkulationsErmittler
    {
        private readonly DatenMapper<Kalk> _Mapper = new DatenMapper<Kalk>();

        public IList<Kalk> ErmittleKalkulationFuer(ServerParameter serverParameter, int keyLief, string warengruppe)
        {
            // Only the mandant filter goes to the database; supplier and group are filtered in
            // memory afterwards.
            return _Mapper.HoleAlleFuerFilter(serverParameter, new[]
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "kalk_mandant", serverParameter.Mandant)
            }).Where(x => (x.kalk_key_lief == keyLief || x.kalk_key_lief == 0)
                          && (x.kalk_warengrp == warengruppe || string.IsNullOrEmpty(x.kalk_warengrp))).ToList();
        }
    }

    /// <summary>Sucht die Kalkulation, deren EK-Grenze den EK fasst; die des Lieferanten und der Warengruppe gehen vor denen fuer alle.</summary>
    public class KalkulationSucher : IKalkulationSucher
    {
        public IList<Kalk> Kalkulationen { get; set; }
        public int Lieferant { get; set; }
        public string Warengruppe { get; set; }
        public KalkulationsBerechnungsart KalkulationsBerechnungsArt { get; set; }

        public VkKalkulation SucheVkKalkulationenFuer(decimal ekBrutto, decimal ekNetto)
        {
            var ek = KalkulationsBerechnungsArt == KalkulationsBerechnungsart.Netto ? ekNetto : ekBrutto;
            // A null list acts as empty and gives 0. Example: EK 40 with rows (own supplier, limit
            // 30), (own supplier, limit 50, factor 2.0) and (general, limit 45, factor 2.2). The
            // 30 row is dropped, and the supplier match ranks first, so 2.0 wins over the tighter
            // 45. Among equal matches, the lowest limit wins.
            var kalk = (Kalkulationen ?? new List<Kalk>()).Where(x => ek <= x.kalk_ek_bis)
                .OrderByDescending(x => x.kalk_key_lief == Lieferant)
                .ThenByDescending(x => x.kalk_warengrp == Warengruppe)
                .ThenBy(x => x.kalk_ek_bis)
                .FirstOrDefault();
            return new VkKalkulation { Kalkulation = kalk == null ? 0 : kalk.kalk_kalkulation };
        }
    }
}
