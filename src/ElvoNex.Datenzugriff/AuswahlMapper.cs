/*
 * Reads the client's open selections and groups the flat rows into one Auswahl per receipt. Each
 * Auswahl carries its item positions and the sum of its payments. The query orders rows by branch,
 * till, till start, receipt and receipt position. The grouping relies on that order, because it
 * starts a new Auswahl only when the receipt key differs from the previous row's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die offenen Auswahlen des Mandanten: die offenen awal-Zeilen je Bon mit dem Kunden des Bons (kabt); Zahlungen (Artikel 0,
    /// Groesse 255) ergeben die Anzahlung, Furnituren (Groesse 255) keine Position.
    /// </summary>
    public class AuswahlMapper : DatenMapper<Auswahl>, IAuswahlMapper
    {
        /// <summary>
        /// The LEFT JOIN keeps selections whose receipt has no kabt row; their customer then
        /// becomes 0.
        /// </summary>
        private const string _SqlAuswahlen = @"
SELECT awal_key_fili, awal_kasse, awal_key_kast, awal_bonnr, awal_bonpos, awal_key_agru, awal_key_aaus, awal_pos_ref, awal_menge,
       awal_menge_offen, awal_offen, awal_vk_akt, awal_vk_soll, awal_ausgabe_datum, awal_rueckgabe_datum, kabt_key_kund
  FROM dbo.awal
  LEFT JOIN dbo.kabt ON kabt_mandant = awal_mandant AND kabt_key_fili = awal_key_fili AND kabt_kasse = awal_kasse
                    AND kabt_key_kast = awal_key_kast AND kabt_bonnr = awal_bonnr
 WHERE awal_mandant = @Mandant AND awal_offen = true " + PlatzhalterWhere + @"
 ORDER BY awal_key_fili, awal_kasse, awal_key_kast, awal_bonnr, awal_bonpos";

        public ObservableCollection<Auswahl> HoleAuswahlenFuerFilter(ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            return _HoleAlleFuerFilter(parameter, filterkriterien, _SqlAuswahlen);
        }

        protected override void _LiesDatenInListeAus(IDataReader reader, IList<Auswahl> ergebnisliste)
        {
            // Holds the Auswahl of the current receipt from one row to the next.
            Auswahl auswahl = null;
            while (reader.Read())
            {
                var keyFili = Convert.ToInt32(reader["awal_key_fili"]);
                var kasse = Convert.ToByte(reader["awal_kasse"]);
                var keyKast = Convert.ToInt32(reader["awal_key_kast"]);
                var bon = Convert.ToInt32(reader["awal_bonnr"]);
                // For example, rows for receipts 7, 7 and 8 give two Auswahlen. The first row of
                // each new receipt also sets the customer.
                if (auswahl == null || auswahl.KeyFili != keyFili || auswahl.Kasse != kasse || auswahl.Kassenstart != keyKast || auswahl.Bon != bon)
                {
                    auswahl = new Auswahl { KeyFili = keyFili, Kasse = kasse, Kassenstart = keyKast, Bon = bon, Status = ElementStatus.Unveraendert };
                    auswahl.KeyKund = reader["kabt_key_kund"] is DBNull ? 0 : Convert.ToInt32(reader["kabt_key_kund"]);
                    ergebnisliste.Add(auswahl);
                }

                var keyAgru = Convert.ToInt32(reader["awal_key_agru"]);
                // A null size reference is read as 0, so that row becomes a normal position.
                var posRef = reader["awal_pos_ref"] is DBNull ? (byte)0 : Convert.ToByte(reader["awal_pos_ref"]);
                // Size 255 marks rows that are not items. With article 0 the row is a payment, and
                // its current price is added to Anzahlung; any other such row is skipped. For
                // example, payment rows of 20 and 30 give an Anzahlung of 50.
                if (posRef == 255)
                {
                    if (keyAgru == 0)
                    {
                        auswahl.Anzahlung += Convert.ToDecimal(reader["awal_vk_akt"]);
                    }
                    continue;
                }

                // Each remaining row becomes a position with AuswahlStatus true. A null variant
                // key is read as 0, and null dates stay null.
                auswahl.Positionen.Add(new AuswahlPosition
                {
                    BonPosition = Convert.ToInt32(reader["awal_bonpos"]),
                    KeyAgru = keyAgru,
                    KeyAaus = reader["awal_key_aaus"] is DBNull ? (byte)0 : Convert.ToByte(reader["awal_key_aaus"]),
                    PosRef = posRef,
                    Menge = Convert.ToInt32(reader["awal_menge"]),
                    OffeneMenge = Convert.ToInt32(reader["awal_menge_offen"]),
                    AuswahlStatus = true,
                    VkWert = Convert.ToDecimal(reader["awal_vk_akt"]),
                    VkSoll = Convert.ToDecimal(reader["awal_vk_soll"]),
                    AusgeliehenAm = reader["awal_ausgabe_datum"] as DateTime?,
                    Rueckgabedatum = reader["awal_rueckgabe_datum"] as DateTime?
                });
            }
        }
    }
}
