using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Der ArtikelBebuchtErmittler unter dem Namen, mit dem der MengenPruefer ihn ruft: er fragt nur nach Bestandsbuchungen
    /// (bkor, Bestandsart B); Dispositionen (D) schreibt eine Aenderung von Groessengang oder Lieferant um.
    /// </summary>
    public class ArtikelBestandsbuchungenErmittler : ArtikelBebuchtErmittler, IArtikelBestandsbuchungenErmittler
    {
        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public bool GibtEsBestandbuchungenFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus)
        {
            return _GibtEsBuchungenFuer(serverParameter, keyAgru, keyAaus, " AND bkor_bestandsart = 'B'");
        }
    }
}
