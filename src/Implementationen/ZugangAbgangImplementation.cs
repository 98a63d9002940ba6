/*
 * Writes stock bookings in one transaction per call: for every position of every
 * BuchungZugangAbgang it adds the quantity to the matching abes stock row and inserts one bkor
 * record. Both statements share one parameter set per position, and the abes statement always runs
 * before the bkor one.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    public interface IZugangAbgangService
    {
        FehlerObjekt Buche(IList<BuchungZugangAbgang> buchungen);
    }

    /// <summary>Bucht Zu- und Abgaenge in einer Transaktion: den Bestand je Filiale und Groesse (abes) und je Position eine Bestandsbuchung (bkor, Bestandsart B).</summary>
    public class ZugangAbgangImplementation : IZugangAbgangService
    {
        /// <summary>
        /// PostgreSQL upsert on the five key columns: a new key creates the row with the quantity,
        /// an existing one adds to it, e.g. stock 5 plus Menge -2 gives 3, and abes_editdat becomes
        /// the Buchdatum.
        /// </summary>
        private const string _SqlBestand =
            "INSERT INTO dbo.abes (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref, abes_m_bestand, abes_editdat)"
            + " VALUES (@Mandant, @KeyFili, @KeyAgru, @KeyAaus, @PosRef, @Menge, @Buchdatum)"
            + " ON CONFLICT (abes_mandant, abes_key_fili, abes_key_agru, abes_key_aaus, abes_pos_ref)"
            + " DO UPDATE SET abes_m_bestand = dbo.abes.abes_m_bestand + EXCLUDED.abes_m_bestand, abes_editdat = EXCLUDED.abes_editdat";

        /// <summary>
        /// Always inserts a new row with Bestandsart fixed to 'B', so running the same bookings
        /// twice writes them twice.
        /// </summary>
        private const string _SqlBuchung =
            "INSERT INTO dbo.bkor (bkor_mandant, bkor_key_agru, bkor_key_aaus, bkor_bestandsart, bkor_buchart, bkor_menge, bkor_datum)"
            + " VALUES (@Mandant, @KeyAgru, @KeyAaus, 'B', @Buchart, @Menge, @Buchdatum)";

        private readonly IDbSessionFactory _DbSessionFactory;

        public ZugangAbgangImplementation() : this(new DbSessionFactory())
        {
        }

        public ZugangAbgangImplementation(IDbSessionFactory dbSessionFactory)
        {
            _DbSessionFactory = dbSessionFactory;
        }

        public FehlerObjekt Buche(IList<BuchungZugangAbgang> buchungen)
        {
            // Null or empty input returns an empty FehlerObjekt without opening a session.
            if (buchungen == null || buchungen.Count == 0)
            {
                return new FehlerObjekt();
            }
            return _DbSessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                foreach (var buchung in buchungen)
                {
                    foreach (var position in buchung.Positionen)
                    {
                        // The casts set the parameter types the statements receive, such as short
                        // for the variant key, position and booking type and decimal for the
                        // quantity.
                        var parameter = new Dictionary<string, object>
                        {
                            { "@Mandant", buchung.Parameter.Mandant }, { "@KeyFili", buchung.KeyFili }, { "@KeyAgru", buchung.KeyAgru },
                            { "@KeyAaus", (short)buchung.KeyAaus }, { "@PosRef", (short)position.PosRef }, { "@Menge", (decimal)position.Menge },
                            { "@Buchart", (short)buchung.Buchart }, { "@Buchdatum", buchung.Buchdatum }
                        };
                        dbZugriff.FuehreBefehlAus(_SqlBestand, parameter);
                        dbZugriff.FuehreBefehlAus(_SqlBuchung, parameter);
                    }
                }
                return new FehlerObjekt();
            });
        }
    }
}
