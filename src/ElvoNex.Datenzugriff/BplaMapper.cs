/*
 * Deletes the supplier order references (bpla) of one order.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Lieferanten-Auftragsnummern der Bestellpositionen (bpla).</summary>
    public class BplaMapper : DatenMapper<Bpla>, IBplaMapper
    {
        private const string _SqlLoescheFuer = "DELETE FROM dbo.bpla WHERE bpla_mandant = @Mandant AND bpla_bestnr = @BestNr";

        public FehlerObjekt LoescheFuer(ServerParameter parameter, int bestellNummer)
        {
            _PruefeServerParameter(parameter);
            _ServerParameter = parameter;
            var parameterliste = _ErstelleParameterliste();
            parameterliste["@BestNr"] = bestellNummer;
            // All bpla rows of the order number are removed, and the affected count is discarded.
            DbZugriff.FuehreBefehlAus(_SqlLoescheFuer, parameterliste);
            // An empty FehlerObjekt is returned regardless of how many rows were deleted.
            return new FehlerObjekt();
        }
    }
}
