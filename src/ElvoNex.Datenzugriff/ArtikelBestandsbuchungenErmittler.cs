using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Der ArtikelBebuchtErmittler unter dem Namen, mit dem der MengenPruefer ihn ruft.</summary>
    public class ArtikelBestandsbuchungenErmittler : ArtikelBebuchtErmittler, IArtikelBestandsbuchungenErmittler
    {
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public bool GibtEsBestandbuchungenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return GibtEsBuchungenFuer(serverParameter, keyAgru, keyAaus);
        }
    }
}
