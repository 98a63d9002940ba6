/*
 * Checks an article's minimum and maximum index against reference values from a MinMaxIndex. Each
 * check returns the article's own index when no check is needed or the index lies in range.
 * Otherwise it logs a warning naming the article's group key and returns null.
 * MussDerMinMaxIndexNichtGeprueftWerden tells whether the indices need checking at all.
 */
using ElvoNex;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class MinMaxPruefer : IMinMaxPruefer
    {
        public byte? PruefeMaxIndex(ServerParameter parameter, Artikel element, ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex minmaxindex)
        {
            // Article max 5 with reference max 3 passes and returns 5; article max 2 with
            // reference 3 fails, logs and returns null.
            if (_MussNichtGeprueftWerden(element.Ausfuehrung.aaus_max_index, minmaxindex.MaxIndex)
                || _IstDerMaxIndexImGueltigenBereich(element, minmaxindex))
            {
                return element.Ausfuehrung.aaus_max_index;
            }

            var fehlertext = string.Format(StaticsResourcen.Resourcen["DerMaxIndexIstGeaendertWorden"], element.Ausfuehrung.aaus_key_agru);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Warnung, fehlertext, parameter.UserId, "ArtikeldatenImplementation - ArtikelSpeichern");

            return null;
        }
        public byte? PruefeMinIndex(ServerParameter parameter, Artikel element, ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex minmaxindex)
        {
            // Article min 2 with reference min 4 passes; article min 6 with reference 4 fails and
            // returns null.
            if (_MussNichtGeprueftWerden(element.Ausfuehrung.aaus_min_index, minmaxindex.MinIndex)
                || _IstDerMinIndexImGueltigenBereich(element, minmaxindex))
            {
                return element.Ausfuehrung.aaus_min_index;
            }

            var fehlertext = string.Format(StaticsResourcen.Resourcen["DerMinIndexIstGeaendertWorden"], element.Ausfuehrung.aaus_key_agru);
            LogSchreiber.SchreibeLogEintrag(LogLevel.Warnung, fehlertext, parameter.UserId, "ArtikeldatenImplementation - ArtikelSpeichern");

            return null;
        }

        public bool MussDerMinMaxIndexNichtGeprueftWerden(Artikel element)
        {
            // EDI articles are never checked; other articles are skipped only when both indices
            // are null or 0.
            return element.Grunddaten.agru_edi_artikel ||
                   (!element.Grunddaten.agru_edi_artikel &&
                   (element.Ausfuehrung.aaus_min_index == null || element.Ausfuehrung.aaus_min_index == 0) &&
                   (element.Ausfuehrung.aaus_max_index == null || element.Ausfuehrung.aaus_max_index == 0));
        }

        private bool _IstDerMaxIndexImGueltigenBereich(Artikel element, ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex minmaxindex)
        {
            var indexAusArtikel = element.Ausfuehrung.aaus_max_index;
            var indexAusAbes = minmaxindex.MaxIndex;

            // The maximum may be at or above the reference value; comparing with a null value
            // gives false.
            return indexAusArtikel >= indexAusAbes && indexAusArtikel != null && indexAusAbes != null;
        }

        private bool _IstDerMinIndexImGueltigenBereich(Artikel element, ElvoNex.GlobaleDefinitionen.Artikelverwaltung.MinMaxIndex minmaxindex)
        {
            var indexAusArtikel = element.Ausfuehrung.aaus_min_index;
            var indexAusAbes = minmaxindex.MinIndex;

            // The minimum may be at or below the reference value.
            return indexAusArtikel <= indexAusAbes && indexAusArtikel != null && indexAusAbes != null;
        }

        private bool _MussNichtGeprueftWerden(byte? indexAusArtikel, byte? indexAusAbes)
        {
            // An article index of null or 0, or a missing reference value, means the article's
            // value is kept without comparing.
            return indexAusArtikel == null || indexAusArtikel == 0 || indexAusAbes == null;
        }
    }
}
