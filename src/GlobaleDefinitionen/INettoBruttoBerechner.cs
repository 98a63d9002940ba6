/*
 * Converts between net and gross amounts for a VAT percentage, with rounding.
 */
namespace GlobaleDefinitionen
{
    public interface INettoBruttoBerechner
    {
        decimal BerechneBruttoMitRundung(decimal mwstProzent, decimal netto);
        decimal BerechneNettoMitRundung(decimal mwstProzent, decimal brutto);
    }
}
