using ElvoNex.GlobaleDefinitionen.Backend.Fabriken;

/// <summary>
/// Die Fabriken der Module, so wie der Code sie ruft: Fabriken.EdiFabrik().Erzeuge&lt;T&gt;(). Die Klasse steht im globalen
/// Namensraum, weil ihre Aufrufer nur GlobaleDefinitionen gemeinsam einbinden und dort der Namensraum GlobaleDefinitionen.Fabriken steht.
/// </summary>
public static class Fabriken
{
    public static IFabrik EdiFabrik()
    {
        return GlobaleDefinitionen.Fabriken.EdiFabrik.Invoke();
    }

    /// <summary>Gerufen als Fabriken.ReportsFabrik.Invoke().</summary>
    public static readonly System.Func<IFabrik> ReportsFabrik = GlobaleDefinitionen.Fabriken.ReportsFabrik.Invoke;

    /// <summary>Gerufen als Fabriken.StammdatenFabrik.Invoke().</summary>
    public static readonly System.Func<IFabrik> StammdatenFabrik = GlobaleDefinitionen.Fabriken.StammdatenFabrik.Invoke;

    public static IFabrik KundenbestellungFabrik()
    {
        return GlobaleDefinitionen.Fabriken.KundenbestellungFabrik.Invoke();
    }
}
