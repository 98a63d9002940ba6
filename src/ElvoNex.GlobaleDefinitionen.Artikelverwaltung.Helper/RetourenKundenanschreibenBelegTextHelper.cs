using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Helper
{
    /// <summary>
    /// Die Anschrift besteht aus Anrede, Name, Strasse und "PLZ Ort" des Kunden (leere Zeilen entfallen). Ein Text ist der
    /// Textbaustein zum Platzhalter ("[Anrede]", "[Anschreiben]", "[Gutschein]"); in ihm werden [Name], [Anrede], [Gutschriftswert],
    /// [Retoure] und [Datum] durch die Daten des zuletzt bearbeiteten Anschreibens ersetzt. Ohne Baustein ist der Text leer.
    /// </summary>
    public class RetourenKundenanschreibenBelegTextHelper : IRetourenKundenanschreibenBelegTextHelper
    {
        /// <summary>
        /// Starts as an empty instance so LiefereText works before any daten has been passed.
        /// </summary>
        private KundenanschreibenReportdaten _Daten = new KundenanschreibenReportdaten();

        public IList<Tbst> TextbausteinListe { get; set; }

        public void ErstelleKundenAdresseAus(KundenanschreibenReportdaten daten)
        {
            _Daten = daten;
            // PLZ and Ort are trimmed together, so a missing one leaves no stray space. If both
            // are missing the line is empty and is dropped below.
            var zeilen = new[] { daten.KundeAnrede, daten.KundeName, daten.KundeStrasse, ((daten.KundePlz ?? "") + " " + (daten.KundeOrt ?? "")).Trim() };
            daten.Kundenadresse = string.Join(Environment.NewLine, zeilen.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public void StandartTextFelderFuellen(KundenanschreibenReportdaten daten)
        {
            _Daten = daten;
            // Set before the salutation so that [Datum] inside it resolves to today.
            daten.Datum = DateTime.Today.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
            daten.Briefanrede = LiefereText("[Anrede]");
        }

        public void BelegTexteAufloesen(KundenanschreibenReportdaten daten)
        {
            _Daten = daten;
            daten.Brieftext = LiefereText("[Anschreiben]");
        }

        public string LiefereText(string platzhalter)
        {
            // The first block with exactly this placeholder wins, and a null list counts as empty.
            var baustein = (TextbausteinListe ?? new List<Tbst>()).FirstOrDefault(x => x.tbst_platzhalter == platzhalter);
            if (baustein == null || baustein.tbst_text == null)
            {
                return string.Empty;
            }
            // Replacements run in this order, so a name that itself contains "[Datum]" is replaced
            // as well. Gutschriftswert uses German format, for example 1234.5 becomes "1.234,50".
            return baustein.tbst_text
                .Replace("[Name]", _Daten.KundeName ?? "")
                .Replace("[Anrede]", _Daten.KundeAnrede ?? "")
                .Replace("[Gutschriftswert]", _Daten.Gutschriftswert.ToString("N2", CultureInfo.GetCultureInfo("de-DE")))
                .Replace("[Retoure]", _Daten.KeyRvwp.ToString(CultureInfo.InvariantCulture))
                .Replace("[Datum]", _Daten.Datum ?? "");
        }
    }
}
