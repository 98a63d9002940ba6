using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Zeilen der Druckjobs (dbo.drjo).</summary>
    public class DrjoMapper : DatenMapper<Drjo>, IDrjoMapper
    {
        private const string _SqlLetzterJobDesBenutzers = "SELECT MAX(drjo_jobnr) FROM dbo.drjo WHERE drjo_mandant = @Mandant AND drjo_userid = @UserId";
        private const string _SqlNaechsterJob = "SELECT COALESCE(MAX(drjo_jobnr), 0) + 1 FROM dbo.drjo WHERE drjo_mandant = @Mandant";

        /// <summary>Die Nummer des Druckjobs, an den neue Zeilen gehen: der letzte des Benutzers, sonst (oder mit neuerJob) ein neuer.</summary>
        public int HoleJobnummer(ServerParameter serverParameter, bool neuerJob)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@UserId"] = serverParameter.UserId ?? string.Empty;
            var letzter = neuerJob ? null : DbZugriff.HoleSkalar(_SqlLetzterJobDesBenutzers, parameter);
            return Convert.ToInt32(letzter ?? DbZugriff.HoleSkalar(_SqlNaechsterJob, parameter));
        }
    }
}
