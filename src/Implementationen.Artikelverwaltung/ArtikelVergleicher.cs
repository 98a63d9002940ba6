/*
 * Compares an edited article with its stored rows and returns one change for each property whose
 * value differs. Vergleiche runs the generic comparison over the base data, then the variant, then
 * the attributes, so the list keeps that order. Afterwards, each change to agru_gg or
 * agru_key_lief also gets a matching Bkor change, whose field name swaps the "agru" prefix for
 * "bkor".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Vergleicht den bearbeiteten Artikel mit dem Original (agru, aaus, attr): je geaendertem Feld eine Aenderung. Groessengang und
    /// Lieferant schreiben auch die Buchungen (bkor) um und tragen deshalb ihre Bkor-Aenderung.
    /// </summary>
    public class ArtikelVergleicher : IArtikelVergleicher
    {
        /// <summary>
        /// A property whose name ends in any of these suffixes is never reported, so the tenant,
        /// the keys and the edit or delete stamps never count as changes.
        /// </summary>
        private static readonly string[] _FelderOhneAenderung = { "_mandant", "_key_agru", "_key_aaus", "_editor", "_editdat", "_anlagedatum", "_deldat" };

        public IList<Aenderung> Vergleiche(Artikeldaten artikel, Agru grunddaten, Aaus ausfuehrung, Attr attribute)
        {
            var aenderungen = new List<Aenderung>();
            _Vergleiche(artikel.Grunddaten, grunddaten, aenderungen);
            _Vergleiche(artikel.Ausfuehrung, ausfuehrung, aenderungen);
            _Vergleiche(artikel.Attribute, attribute, aenderungen);
            foreach (var aenderung in aenderungen.Where(x => x.Feldname == "agru_gg" || x.Feldname == "agru_key_lief"))
            {
                // Substring(4) drops "agru", so agru_gg becomes bkor_gg and agru_key_lief becomes
                // bkor_key_lief, carrying the same old and new values.
                aenderung.Bkor = new BkorAenderung { Feldname = "bkor" + aenderung.Feldname.Substring(4), AlterWert = aenderung.AlterWert, NeuerWert = aenderung.NeuerWert };
            }
            return aenderungen;
        }

        private static void _Vergleiche<T>(T neu, T original, IList<Aenderung> aenderungen) where T : class
        {
            // If either side is null, that part adds no changes at all, rather than reporting
            // every field as changed.
            if (neu == null || original == null)
            {
                return;
            }
            // Only data-contract properties with an underscore in their name are compared, and the
            // suffix list above is checked against the end of each name.
            foreach (var feld in typeof(T).GetProperties().Where(x => x.GetCustomAttribute<DataMemberAttribute>() != null && x.Name.Contains("_")
                                                                   && !_FelderOhneAenderung.Any(x.Name.EndsWith)))
            {
                // Both values become invariant-culture strings, so a decimal 1.5 compares as "1.5"
                // on any machine; a null value becomes an empty string, so null and "" count as
                // equal.
                var alterWert = Convert.ToString(feld.GetValue(original), CultureInfo.InvariantCulture);
                var neuerWert = Convert.ToString(feld.GetValue(neu), CultureInfo.InvariantCulture);
                if (alterWert != neuerWert)
                {
                    aenderungen.Add(new Aenderung { Feldname = feld.Name, AlterWert = alterWert, NeuerWert = neuerWert });
                }
            }
        }
    }
}
