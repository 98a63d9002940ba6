using System;

namespace GlobaleDefinitionen
{
    /// <summary>Die Uhr von ElvoNex; Tests setzen Jetzt auf einen festen Zeitpunkt. Gerufen als Jetzt() und Jetzt.Invoke().</summary>
    public static class DatumsBereitsteller
    {
        public static Func<DateTime> Jetzt = () => DateTime.Now;
    }
}
