using System.Collections.Generic;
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
            var dbZugriff = _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff());
            var ergebnis = dbZugriff.HoleSkalar(@"
SELECT EXISTS (SELECT 1 FROM dbo.bkor WITH (NOLOCK)
                WHERE bkor_mandant = @Mandant AND bkor_key_agru = @KeyAgru AND bkor_key_aaus = @KeyAaus AND bkor_bestandsart = 'B')",
                new Dictionary<string, object> { { "@Mandant", serverParameter.Mandant }, { "@KeyAgru", keyAgru }, { "@KeyAaus", (short)keyAaus } });
            return ergebnis is bool vorhanden && vorhanden;
        }
    }
}
