namespace GlobaleDefinitionen.Artikelverwaltung
{
    public interface IRabattErmittler
    {
        /// <summary>Der Rabatt in Prozent, der von ekBrutto zu ekNetto (ohne kosten) fuehrt.</summary>
        decimal BerechneRabatt(decimal ekBrutto, decimal ekNetto, decimal kosten);
    }
}
