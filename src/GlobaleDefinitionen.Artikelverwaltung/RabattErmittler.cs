using System;

namespace GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Rabatt in Prozent aus EK brutto und EK netto: (brutto - (netto - kosten)) / brutto * 100, auf 2 Stellen; bei brutto 0 ist er 0.</summary>
    public class RabattErmittler : IRabattErmittler
    {
        public decimal BerechneRabatt(decimal ekBrutto, decimal ekNetto, decimal kosten)
        {
            if (ekBrutto == 0)
            {
                return 0;
            }
            // Example: brutto 100, netto 70, kosten 5 gives 35.00. A midpoint such as 12.345
            // rounds to 12.35.
            return Math.Round((ekBrutto - (ekNetto - kosten)) / ekBrutto * 100m, 2, MidpointRounding.AwayFromZero);
        }
    }
}
