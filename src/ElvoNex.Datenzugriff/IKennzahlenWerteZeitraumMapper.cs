/*
 * Adds reads of key figure values for one keyAgru between a start date and an end date, either per
 * day or week, or per month.
 */
using System;
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IKennzahlenWerteZeitraumMapper : IDatenMapper<KennzahlenWerteZeitraum>
    {
        IList<KennzahlenWerteZeitraum> HoleKennzahlWerteFuerTageOderWochen(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum);

        IList<KennzahlenWerteZeitraum> HoleKennzahlWerteFuerMonate(ServerParameter parameter, int keyAgru, DateTime vonDatum, DateTime bisDatum);
    }
}
