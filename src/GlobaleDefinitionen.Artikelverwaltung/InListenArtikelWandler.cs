/*
 * Maps a saved Artikel onto a flat ListenArtikel by copying fields from its Grunddaten and
 * Ausfuehrung parts, and returns null instead of a partial row when a part is absent.
 */
using GlobaleDefinitionen;

namespace GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>
    /// Fuellt den ListenArtikel aus Grunddaten und Ausfuehrung, mit den Spalten, die auch der ListenArtikelMapper liest.
    /// Ist beim Speichern ein Fehler aufgetreten, traegt er den Status Error.
    /// </summary>
    public class InListenArtikelWandler : IInListenArtikelWandler
    {
        public ListenArtikel ErzeugeListenArtikel(Artikel artikel, FehlerObjekt fehlerObjekt)
        {
            // Any missing part yields null, so callers must handle a null ListenArtikel rather
            // than one with empty keys.
            if (artikel == null || artikel.Grunddaten == null || artikel.Ausfuehrung == null)
            {
                return null;
            }

            // Status becomes Error only when an error object is passed and reports HatFehler; a
            // null error object counts as Unveraendert.
            return new ListenArtikel
            {
                KeyAgru = artikel.Grunddaten.agru_key_agru,
                KeyAaus = artikel.Ausfuehrung.aaus_key_aaus,
                Artikelnummer = artikel.Grunddaten.agru_anr,
                Modell = artikel.Grunddaten.agru_libez,
                Bestellnummer = artikel.Ausfuehrung.aaus_lianr,
                Farbe = artikel.Ausfuehrung.aaus_farbe,
                Material = artikel.Ausfuehrung.aaus_matr,
                Form = artikel.Ausfuehrung.aaus_form,
                Weite = artikel.Ausfuehrung.aaus_weite,
                Absatz = artikel.Ausfuehrung.aaus_absa,
                Futter = artikel.Ausfuehrung.aaus_futter,
                Sohle = artikel.Ausfuehrung.aaus_sohle,
                Bildname = artikel.Ausfuehrung.aaus_bild_name,
                Status = fehlerObjekt != null && fehlerObjekt.HatFehler() ? ElementStatus.Error : ElementStatus.Unveraendert
            };
        }
    }
}
