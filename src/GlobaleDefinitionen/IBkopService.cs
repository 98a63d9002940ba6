namespace GlobaleDefinitionen
{
    public interface IBkopService : IImplementation<Bkop>
    {
        /// <summary>Der Lieferant der letzten Bestellung (hoechste bkop_bestnr), die den Artikel enthaelt; null, wenn keine.</summary>
        int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter parameter, int keyAgru);
    }
}
