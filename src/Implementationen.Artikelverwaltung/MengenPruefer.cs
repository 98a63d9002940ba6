/*
 * Asks an injected IArtikelBestandsbuchungenErmittler whether bookings exist for a
 * ServerParameter, keyAgru and keyAaus, and exposes the answer through HatBestandsbuchungen.
 * Initialisiere only forwards the database access to that determiner, while Pruefe validates the
 * parameter, runs the query and stores the result.
 */
using System;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Artikelverwaltung
{
    public class MengenPruefer : IMengenPruefer
    {
        private readonly IArtikelBestandsbuchungenErmittler _ArtikelBestandsbuchungenErmittler;

        public MengenPruefer() : this(new ArtikelBestandsbuchungenErmittler()) { }

        public MengenPruefer(IArtikelBestandsbuchungenErmittler artikelBestandsbuchungenErmittler)
        {
            _ArtikelBestandsbuchungenErmittler = artikelBestandsbuchungenErmittler;
        }

        public bool HatBestandsbuchungen { get; set; }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _ArtikelBestandsbuchungenErmittler.Initialisiere(dbZugriff);
        }

        public void Pruefe(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // The null check has to run first, because the catch around the lookup reads
            // serverParameter.UserId and would itself fail on null.
            _PruefeParameter(serverParameter);

            _ErmittleObBestandsbuchungenVorliegen(serverParameter, keyAgru, keyAaus);
        }

        private void _PruefeParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
        }

        private void _ErmittleObBestandsbuchungenVorliegen(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            // A failed lookup is logged with the user id and swallowed, so HatBestandsbuchungen
            // keeps its previous value, which is false on a fresh instance.
            try
            {
                HatBestandsbuchungen = _ArtikelBestandsbuchungenErmittler.GibtEsBestandbuchungenFuer(serverParameter, keyAgru, keyAaus);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "MengenPruefer");
            }
        }
    }
}
