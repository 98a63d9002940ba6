/*
 * Looks up aean barcode rows in two ways: by an EAN, compared both without leading zeros and in
 * its trimmed raw form, or as a yes/no test of whether an article variant has any barcodes.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Tabelle aean (Zeile je Mandant, Artikel, Ausfuehrung, Groesse und Zaehler): die EANs der Groessen.</summary>
    public class AeanMapper : FachschluesselDatenMapper<Aean>, IAeanMapper
    {
        public AeanMapper() : base(true, "aean_mandant", "aean_key_agru", "aean_key_aaus", "aean_pos_ref", "aean_counter")
        {
        }

        /// <summary>Die EANs des Mandanten, die ohne fuehrende Nullen der gesuchten gleichen.</summary>
        public IList<Aean> HoleAlleFuer(ServerParameter serverParameter, string ean)
        {
            var bereinigt = ean.EntferneFuehrendeNullen();
            // If nothing is left after stripping, no query runs and an empty list comes back.
            if (string.IsNullOrEmpty(bereinigt))
            {
                return new List<Aean>();
            }
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                new Filterkriterium
                {
                    // The two Oder criteria sit inside one outer criterion. A row matches if the
                    // cleaned column equals the cleaned input or if aean_ean13 equals the trimmed
                    // input.
                    FilterListe = new List<Filterkriterium>
                    {
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.Gleich, "aean_ean13_bereinigt", bereinigt),
                        Filterkriterium.FilterkriteriumFuer(Filtertyp.Oder, Operator.Gleich, "aean_ean13", ean.Trim())
                    }
                }
            }).ToList();
        }

        public bool GibtEsBarcodesFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // All matching rows are loaded before Any checks for one.
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>
            {
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aean_key_agru", keyAgru),
                Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "aean_key_aaus", keyAaus)
            }).Any();
        }
    }
}
