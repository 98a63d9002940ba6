namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Die Fabrik der Artikelverwaltung: Erzeuge&lt;T&gt;() nach Schnittstelle, Erzeuge&lt;T&gt;(parameter) nach einem Schluessel
    /// (Feldname, Task). Nicht zu verwechseln mit ElvoNex.GlobaleDefinitionen.Backend.Fabriken.IFabrik (EdiFabrik, ohne Einschraenkung).
    /// </summary>
    public interface IFabrik
    {
        T Erzeuge<T>() where T : class;

        T Erzeuge<T>(object parameter) where T : class;
    }
}
