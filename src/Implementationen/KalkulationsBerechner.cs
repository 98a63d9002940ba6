/*
 * Converts between purchase price, sales price and markup factor. KalkulationsBerechnerErmittler
 * reads option 26 of the mandant (empty user id) through the access given at initialisation. It
 * then builds a KalkulationsBerechner that uses the net EK for the value "1" and the gross EK
 * otherwise. The ermittler needs InitialisiereKalkulationsBerechnerErmittler before
 * ErmittleKalkulationsBerechnerMit, since the query runs on that stored access.
 */
using System;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IKalkulationsBerechner
    {
        decimal BerechneKalkulation(decimal ekNetto, decimal ekBrutto, decimal vk);

        decimal BerechneVk(decimal ekNetto, decimal ekBrutto, decimal kalkulation);
    }

    public interface IKalkulationsBerechnerErmittler
    {
        void InitialisiereKalkulationsBerechnerErmittler(ServerParameter serverParameter, IDbZugriff dbZugriff);

        IKalkulationsBerechner ErmittleKalkulationsBerechnerMit(ServerParameter serverParameter);
    }

    /// <summary>Kalkulation = VK / EK, der EK nach Option 26 brutto oder netto.</summary>
    public class KalkulationsBerechner : IKalkulationsBerechner
    {
        private readonly KalkulationsBerechnungsart _Berechnungsart;

        public KalkulationsBerechner(KalkulationsBerechnungsart berechnungsart)
        {
            _Berechnungsart = berechnungsart;
        }

        public decimal BerechneKalkulation(decimal ekNetto, decimal ekBrutto, decimal vk)
        {
            var ek = _Ek(ekNetto, ekBrutto);
            // A zero EK returns 0 instead of throwing a division error. Example: EK 40 and VK 100
            // give 2.5.
            return ek == 0 ? 0 : vk / ek;
        }

        public decimal BerechneVk(decimal ekNetto, decimal ekBrutto, decimal kalkulation)
        {
            // Math.Round defaults to rounding midpoints to even. EK 10.01 times 1.5 is 15.015,
            // which becomes 15.02, while 0.125 would become 0.12.
            return Math.Round(_Ek(ekNetto, ekBrutto) * kalkulation, 2);
        }

        private decimal _Ek(decimal ekNetto, decimal ekBrutto)
        {
            return _Berechnungsart == KalkulationsBerechnungsart.Netto ? ekNetto : ekBrutto;
        }
    }

    /// <summary>Liest Option 26 des Mandanten und gibt den Berechner dieser Berechnungsart.</summary>
    public class KalkulationsBerechnerErmittler : IKalkulationsBerechnerErmittler
    {
        private IDbZugriff _DbZugriff;

        public void InitialisiereKalkulationsBerechnerErmittler(ServerParameter serverParameter, IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public IKalkulationsBerechner ErmittleKalkulationsBerechnerMit(ServerParameter serverParameter)
        {
            var wert = _DbZugriff.HoleSkalar("SELECT opti_wert FROM dbo.opti WHERE opti_mandant = @Mandant AND opti_option = 26 AND opti_userid = ''",
                new System.Collections.Generic.Dictionary<string, object> { { "@Mandant", serverParameter.Mandant } });
            // A null or DBNull result becomes an empty string, so a missing option means gross.
            // Only the exact text "1" selects net.
            return new KalkulationsBerechner(Convert.ToString(wert) == "1" ? KalkulationsBerechnungsart.Netto : KalkulationsBerechnungsart.Brutto);
        }
    }
}
