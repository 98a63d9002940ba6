/*
 * Books the goods issue for customer returns by lowering the stock quantity of the matching abes
 * row with one SQL update per booking. The row is identified by client, branch, article, variant
 * and size position. All updates run through a single transaction call on a newly created session.
 * The loop ends at the first booking that finds no row.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht den Ersatzartikel einer Kundenretoure aus dem Bestand (abes_m_bestand) der Filiale, in einer Transaktion fuer alle
    /// Buchungen; fehlt die Bestandszeile, ist nichts gebucht.
    /// </summary>
    public class AbgangFuerKundenretoureImplementation : IAbgangFuerKundenretoureService
    {
        /// <summary>
        /// Subtracts the quantity from the stored value instead of setting it, and stamps the edit
        /// date with the database's now().
        /// </summary>
        private const string _SqlAbgang = @"
UPDATE dbo.abes SET abes_m_bestand = abes_m_bestand - @Menge, abes_editdat = now()
 WHERE abes_mandant = @Mandant AND abes_key_fili = @KeyFili AND abes_key_agru = @KeyAgru AND abes_key_aaus = @KeyAaus AND abes_pos_ref = @PosRef";

        private readonly IDbSessionFactory _SessionFactory;

        public AbgangFuerKundenretoureImplementation() : this(new DbSessionFactory())
        {
        }

        public AbgangFuerKundenretoureImplementation(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt Buche(IList<BuchungAbgangFuerKundenretoure> buchungen)
        {
            // The lambda's FehlerObjekt is the method's result, both for success and for a missing
            // row.
            return _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff =>
            {
                foreach (var buchung in buchungen)
                {
                    var parameter = new Dictionary<string, object>
                    {
                        { "@Mandant", buchung.Parameter.Mandant }, { "@KeyFili", buchung.KeyFili }, { "@KeyAgru", buchung.KeyAgru },
                        { "@KeyAaus", buchung.KeyAaus }, { "@PosRef", (short)buchung.PosRef }, { "@Menge", buchung.Menge }
                    };
                    // Zero affected rows means no stock row exists for this client, branch,
                    // article, variant and size. The message names article, variant and branch,
                    // and later bookings in the list are not run.
                    if (dbZugriff.FuehreBefehlAus(_SqlAbgang, parameter) == 0)
                    {
                        return new FehlerObjekt("Kein Bestand fuer Artikel " + buchung.KeyAgru + "/" + buchung.KeyAaus + " in Filiale " + buchung.KeyFili + ".");
                    }
                }
                // An empty list, or a list whose rows were all found, yields a FehlerObjekt built
                // without a message as the success result.
                return new FehlerObjekt();
            });
        }
    }
}
