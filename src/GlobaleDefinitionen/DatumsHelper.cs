using System;

namespace GlobaleDefinitionen
{
    /// <summary>Das aktuelle Datum an einer Stelle (in Tests ersetzbar ueber <see cref="Uhr"/>).</summary>
    public static class DatumsHelper
    {
        public static Func<DateTime> Uhr = () => DateTime.Now;

        /// <summary>Das kleinste Datum, das SQL Server speichert (datetime).</summary>
        public static readonly DateTime MinDateTime = new DateTime(1753, 1, 1);

        public static DateTime Jetzt()
        {
            return Uhr();
        }

        public static DateTime JetztOhneUhrzeit()
        {
            return Uhr().Date;
        }
    }
}
