using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    /// <summary>
    /// Speichert Bestandteile von Artikelnummern in einer Struktur,
    /// die die gesamte Struktur einer Artikelnummer wiederspiegelt.
    /// </summary>
    public interface IArtikelNrEnthaelt
    {
        /// <summary>
        /// Liste der Bestandteile einer Artikelnummer.
        /// </summary>
        List<IArtikelNrElement> ArtikelNrBestandteile { get; }

        /// <summary>
        /// Fügt den gegebenen Bestandteil hinzu
        /// </summary>
        /// <param name="bestandteil">Zufügendes Element.</param>
        void FuegeHinzu(IArtikelNrElement bestandteil);

        /// <summary>
        /// Gibt an, ob die Liste der Bestandteile, den gegebenen <see cref="bestandteil"/> enthält.
        /// </summary>
        /// <param name="bestandteil"></param>
        /// <returns></returns>
        bool Enthaelt(ArtikelNrBestandteilTyp bestandteil);

        /// <summary>
        /// Gibt den <see cref="IArtikelNrElement"/> zu gegebenem <see cref="bestandteil"/> zurück.
        /// </summary>
        /// <param name="bestandteil">Anzufragender Bestandteil.</param>
        /// <returns>Gefundene Bestandteil.</returns>
        IArtikelNrElement Gebe(ArtikelNrBestandteilTyp bestandteil);
    }
}
