/*
 * Copies edited Agru values into the matching brie rows. Each change to an agru_ field is mapped
 * to the brie column with the same suffix and written for the article key and Mandant of the call.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    /// <summary>
    /// Die EDI-Zeilen (brie), aus denen ein Artikel angelegt wurde, folgen den Aenderungen seiner Grunddaten:
    /// Lieferant, Groessengang, Artikelnummer, Warengruppe und Matchcode.
    /// </summary>
    public class EdiZuordnungAusAenderungAktualisierer : IEdiZuordnungAusAenderungAktualisierer
    {
        private static readonly string[] _EdiFelder = { "key_lief", "gg", "anr", "warengrp", "matchcode" };
        private IDbZugriff _DbZugriff;

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public void Aktualisiere(ServerParameter parameter, Artikeldaten artikel, IList<Aenderung> aenderungen)
        {
            // Without Initialisiere, a DbZugriff is created here once and kept for later calls.
            var dbZugriff = _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff());
            foreach (var aenderung in aenderungen.Where(x => x.Feldname != null && x.Feldname.StartsWith("agru_")))
            {
                // Strips "agru_", so agru_gg becomes gg and updates brie_gg. Only the suffixes
                // listed in _EdiFelder reach the column name.
                var feld = aenderung.Feldname.Substring(5);
                if (!_EdiFelder.Contains(feld))
                {
                    continue;
                }
                // The value is read from the edited article's property named like the change, not
                // from the change entry itself.
                var wert = typeof(Agru).GetProperty(aenderung.Feldname).GetValue(artikel.Grunddaten);
                dbZugriff.FuehreBefehlAus("UPDATE dbo.brie SET brie_" + feld + " = @Wert WHERE brie_mandant = @Mandant AND brie_key_agru = @KeyAgru",
                    new Dictionary<string, object> { { "@Wert", wert }, { "@Mandant", parameter.Mandant }, { "@KeyAgru", artikel.Grunddaten.agru_key_agru } });
            }
        }
    }
}
