using System;
using System.Collections.Generic;
using System.Globalization;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Ein FilterWandler, der die Werte als SQL-Literale in die Bedingung schreibt (Text in '', mit verdoppeltem '),
    /// statt als Parameter: fuer Bedingungen, die als Text an eine gespeicherte Prozedur gehen.
    /// </summary>
    public class FilterWandlerOhneParameter : FilterWandler, IFilterWandler
    {
        public string WhereStatement
        {
            get { return Statement; }
        }

        public bool Wandle(IList<Filterkriterium> filter)
        {
            try
            {
                Wandle((IEnumerable<Filterkriterium>)filter);
                return true;
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, string.Empty, "FilterWandlerOhneParameter");
                _SetzeStatusZurueck();
                return false;
            }
        }

        /// <summary>Zu LIKE das Escape-Zeichen "\"; sonst nichts.</summary>
        protected string _ErzeugeEscapeZeichen(Filterkriterium wert)
        {
            return wert.Operator == Operator.Like ? " ESCAPE '\\'" : string.Empty;
        }

        protected override string _ErzeugeParameterFuer(object wert)
        {
            if (wert == null)
            {
                return "NULL";
            }
            if (wert is DateTime)
            {
                return "'" + ((DateTime)wert).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            if (wert is bool)
            {
                return (bool)wert ? "'1'" : "'0'";
            }
            if (wert is string || wert is char || wert is Guid)
            {
                return "'" + wert.ToString().Replace("'", "''") + "'";
            }
            return Convert.ToString(wert, CultureInfo.InvariantCulture);
        }
    }
}
