using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IBkopMapper : IDatenMapper<Bkop>
    {
        int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter serverParameter, int keyAgru);
    }
}
