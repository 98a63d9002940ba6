using System.Collections.Generic;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    public interface IRabfService : IImplementation<Rabf>
    {
        /// <summary>Ersetzt die freien Rabatte der Rabattkoepfe der Liste durch die Liste, in der Transaktion von dbZugriff.</summary>
        FehlerObjekt SpeichereListeInBestehenderTransaktion(ServerParameter parameter, IList<Rabf> liste, IDbZugriff dbZugriff);

        /// <summary>Wie oben, in einer eigenen Transaktion.</summary>
        FehlerObjekt SpeichereListeOhneTransaktion(ServerParameter parameter, IList<Rabf> liste);
    }
}
