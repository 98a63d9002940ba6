using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Das Ergebnis einer Buchung: ihre Fehler (leer: gebucht).</summary>
    public interface IBuchungsergebnis
    {
        FehlerObjekt Buchungsfehler { get; set; }
    }
}
