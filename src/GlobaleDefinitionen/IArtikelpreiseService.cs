/*
 * It has no [ServiceContract], so only in-process code uses it to load an Artikelpreise object by
 * keyAgru and keyAaus and to save it again.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;

namespace GlobaleDefinitionen
{
    /// <summary>Speichert die EK/VK-Preise eines Artikels und nennt die Tage kuenftiger Preise.</summary>
    public interface IArtikelpreiseService
    {
        void InitialisiereImplementation(IDbZugriff dbZugriff);

        FehlerObjekt Speichere(ServerParameter parameter, Artikelpreise artikelpreise);

        Artikelpreise LadeArtikelpreise(ServerParameter parameter, int keyAgru, byte keyAaus);

        /// <summary>
        /// Same parameter types as the operations of this name on IArtikelService and
        /// IAvwArtikelService.
        /// </summary>
        IList<DateTime> HoleAlleDatumswerteVonZukuenftigenPreisen(ServerParameter parameter, int keyAgru, byte keyAaus);
    }
}
