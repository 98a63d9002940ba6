/*
 * Loads the MAS overview rows with an SQL statement that MasUebersichtSqlErsteller builds per call
 * from the settings and the filters, optionally capped with LIMIT. Each row is mapped by
 * reflection: every result column is written to the MasArtikelUebersicht property of the same
 * name, ignoring case, and columns without such a property are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Einstellungenverwaltung;

namespace ElvoNex.Datenzugriff
{
    public interface IMasArtikelUebersichtMapper : IDatenMapper<MasArtikelUebersicht>
    {
        /// <summary>Hoechstens so viele Zeilen liefert HoleArtikelUebersichtFuer (0: alle).</summary>
        int MaximaleAnzahlErgebnisse { get; set; }

        IList<MasArtikelUebersicht> HoleArtikelUebersichtFuer(ServerParameter parameter, IList<Filterkriterium> filter, IList<Aein> einstellungen,
            Dictionary<int, ListenDefinition> artikellistenDefinitionen);
    }

    /// <summary>
    /// Die Zeilen der MAS-Merkmalsbearbeitung: die in den Einstellungen gewaehlten Merkmale je Artikelausfuehrung.
    /// Die Merkmale sind Spalten von agru, aaus und attr: Texte und Kennzahlen (winWaResourcenManager, kennzahlenBerechner) braucht keine.
    /// </summary>
    public class MasArtikelUebersichtMapper : DatenMapper<MasArtikelUebersicht>, IMasArtikelUebersichtMapper
    {
        private readonly MasUebersichtSqlErsteller _SqlErsteller;

        public MasArtikelUebersichtMapper(MasUebersichtSqlErsteller sqlErsteller, WinWaResourcenManager winWaResourcenManager, KennzahlenBerechner kennzahlenBerechner)
        {
            _SqlErsteller = sqlErsteller;
        }

        public int MaximaleAnzahlErgebnisse { get; set; }

        public IList<MasArtikelUebersicht> HoleArtikelUebersichtFuer(ServerParameter parameter, IList<Filterkriterium> filter, IList<Aein> einstellungen,
            Dictionary<int, ListenDefinition> artikellistenDefinitionen)
        {
            var sql = _SqlErsteller.ErstelleSql(einstellungen, filter);
            // Zero or a negative value adds no limit; 500 appends LIMIT 500 after the ORDER BY of
            // the built statement.
            if (MaximaleAnzahlErgebnisse > 0)
            {
                sql += " LIMIT " + MaximaleAnzahlErgebnisse;
            }

            return _HoleAlleFuerFilter(parameter, filter, sql);
        }

        protected override void _DefiniereGenerierteSqlStatements()
        {
            // Without settings or filters, the default statement has only the list definition
            // columns and no filter joins.
            _SqlSelectAlle = _SqlErsteller.ErstelleSql(new List<Aein>(), new List<Filterkriterium>());
        }

        /// <summary>Jede Spalte in die gleichnamige Eigenschaft; Ja/Nein-Merkmale (MasBoolWert) kommen als bool-Spalte.</summary>
        public override MasArtikelUebersicht ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            // Marktplaetze starts as a new, empty object, since no column of the statement fills
            // it.
            var element = new MasArtikelUebersicht { Marktplaetze = new ElvoNex.GlobaleDefinitionen.Marktplaetze() };
            for (int i = 0; i < datensatz.FieldCount; i++)
            {
                var eigenschaft = typeof(MasArtikelUebersicht).GetProperty(datensatz.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (eigenschaft == null)
                {
                    continue;
                }

                if (eigenschaft.PropertyType == typeof(MasBoolWert))
                {
                    // A NULL flag becomes false rather than an absent value.
                    eigenschaft.SetValue(element, new MasBoolWert { Wert = !datensatz.IsDBNull(i) && Convert.ToBoolean(datensatz.GetValue(i)) });
                }
                else if (!datensatz.IsDBNull(i))
                {
                    // Nullable types are unwrapped because Convert.ChangeType cannot convert to
                    // Nullable<T>; for example, a long 5 for an int? property becomes int 5. A
                    // NULL column leaves the property at its default.
                    var typ = Nullable.GetUnderlyingType(eigenschaft.PropertyType) ?? eigenschaft.PropertyType;
                    // InvariantCulture keeps conversions from strings independent of the current
                    // culture.
                    eigenschaft.SetValue(element, Convert.ChangeType(datensatz.GetValue(i), typ, CultureInfo.InvariantCulture));
                }
            }

            return element;
        }
    }
}
