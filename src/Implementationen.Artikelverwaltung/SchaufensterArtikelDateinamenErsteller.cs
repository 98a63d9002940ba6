/*
 * Builds the target path for the storefront CSV as transferpfad/Schaufenster/pric_<trimmed
 * ILN>_<yyyyMMddHH>.csv. For an ILN of " 4000 " the name begins pric_4000_, followed by ten digits
 * for year, month, day and hour, so two runs within one hour yield the same name.
 */
using System;
using System.IO;

namespace Implementationen.Artikelverwaltung
{
    public class SchaufensterArtikelDateinamenErsteller : ISchaufensterArtikelDateinamenErsteller
    {
        /// <summary>
        /// Clock source; code within the assembly can replace it to fix the timestamp.
        /// </summary>
        internal Func<DateTime> _AktuellesDatum = () => DateTime.Now;

        public string ErstelleDateinamenAus(string transferpfad, string mansIlNummer)
        {
            _PruefeParameter(transferpfad, mansIlNummer);
            string dateiPfad = _ErstelleVerzeichnisAus(transferpfad);
            string dateiname = _ErstelleDateinamenAus(mansIlNummer);
            return Path.Combine(dateiPfad, dateiname);
        }

        private void _PruefeParameter(string transferpfad, string mansIlNummer)
        {
            // Only null is rejected; empty strings pass, and an empty transferpfad yields the
            // relative path Schaufenster.
            if (transferpfad == null)
            {
                throw new ArgumentNullException(nameof(transferpfad));
            }

            if (mansIlNummer == null)
            {
                throw new ArgumentNullException(nameof(mansIlNummer));
            }
        }

        private string _ErstelleVerzeichnisAus(string transferpfad)
        {
            return Path.Combine(transferpfad, "Schaufenster");
        }

        private string _ErstelleDateinamenAus(string mansIlNummer)
        {
            return $"pric_{mansIlNummer.Trim()}_{_AktuellesDatum().ToString("yyyyMMddHH")}.csv";
        }
    }
}
