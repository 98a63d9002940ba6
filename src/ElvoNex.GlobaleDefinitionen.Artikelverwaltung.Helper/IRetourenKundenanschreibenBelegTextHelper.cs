/*
 * Contract that RetourenKundenanschreibenBelegTextHelper implements; its methods write their
 * results into the KundenanschreibenReportdaten they are given.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Helper
{
    /// <summary>Fuellt die Textfelder des Kundenanschreibens einer Retoure aus den Textbausteinen.</summary>
    public interface IRetourenKundenanschreibenBelegTextHelper
    {
        IList<Tbst> TextbausteinListe { get; set; }
        void ErstelleKundenAdresseAus(KundenanschreibenReportdaten daten);
        void StandartTextFelderFuellen(KundenanschreibenReportdaten daten);
        void BelegTexteAufloesen(KundenanschreibenReportdaten daten);
        /// <summary>
        /// In that implementation, placeholders are filled from the object passed to the last fill
        /// method, so one of those should run first.
        /// </summary>
        string LiefereText(string platzhalter);
    }
}
