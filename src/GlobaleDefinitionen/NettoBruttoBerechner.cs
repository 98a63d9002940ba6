using System;

namespace GlobaleDefinitionen
{
    /// <summary>Brutto aus Netto und Netto aus Brutto zu einem Mehrwertsteuersatz in Prozent, kaufmaennisch auf Cent gerundet.</summary>
    public class NettoBruttoBerechner : INettoBruttoBerechner
    {
        public decimal BerechneBruttoMitRundung(decimal mwstProzent, decimal netto)
        {
            return Math.Round(netto * (100m + mwstProzent) / 100m, 2, MidpointRounding.AwayFromZero);
        }

        public decimal BerechneNettoMitRundung(decimal mwstProzent, decimal brutto)
        {
            return Math.Round(brutto * 100m / (100m + mwstProzent), 2, MidpointRounding.AwayFromZero);
        }
    }
}
