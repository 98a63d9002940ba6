/*
 * Writes an article's image bytes to disk, shrinks the written file in place, and stores the
 * resulting file name on the article. The file name is built from the article's matchcode and a
 * two-digit execution key. IDateiErzeuger writes the raw bytes and IBildSkalierer then rescales
 * that same file. Any exception is logged and turned into a FehlerObjekt rather than thrown.
 */
namespace ElvoNex.Implementationen
{
    using System.Globalization;

    using global::ElvoNex;
    using global::ElvoNex.Tools;
    using global::GlobaleDefinitionen;
    using global::Implementationen;

    /// <summary>
    /// Erzeugt das Artikelimage
    /// </summary>
    public class ArtikelbildErzeuger : IArtikelbildErzeuger
    {
        private readonly IDateiErzeuger _DateiErzeuger;
        private readonly IBildSkalierer _BildSkalierer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelbildErzeuger"/> class.
        /// </summary>
        public ArtikelbildErzeuger()
            : this(new DateiErzeuger(), new BildSkalierer())
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ArtikelbildErzeuger"/> class.
        /// </summary>
        /// <param name="dateiErzeuger">Dateierzeuger</param>
        /// <param name="bildSkalierer">Bildskaliere</param>
        public ArtikelbildErzeuger(IDateiErzeuger dateiErzeuger, IBildSkalierer bildSkalierer)
        {
            _DateiErzeuger = dateiErzeuger;
            _BildSkalierer = bildSkalierer;
        }

        /// <summary>
        /// Erzeugt die Bilder auf den Bildpfad und aktulisiert den Bildlink in artikel
        /// </summary>
        /// <param name="parameter"><see cref="ServerParameter"/></param>
        /// <param name="artikel"><see cref="Artikel"/></param>
        /// <param name="bildpfadOrganisator">Ermittelt den Bildpfad</param>
        /// <returns><see cref="FehlerObjekt"/></returns>
        public FehlerObjekt ErzeugeArtikelbild(ServerParameter parameter, Artikel artikel, IBildpfadOrganisator bildpfadOrganisator)
        {
            // Target size and byte limit handed to the scaler; 50 * 1024 is 51200 bytes.
            const int kompressionGroesseX = 640;
            const int kompressionGroesseY = 480;
            const int maximaleDateiGroesse = 50 * 1024;

            var fehler = new FehlerObjekt();
            try
            {
                // With no image, or an image marked as deleted, the original-image field is
                // cleared and an empty FehlerObjekt is returned, and the stored name is left as it
                // is.
                if (_NichtsZuSpeichern(artikel))
                {
                    artikel.Ausfuehrung.aaus_originalbild = null;
                    return fehler;
                }

                // A matchcode of 0 would give a file name without a usable article part, so it is
                // rejected; the catch below turns this into a FehlerObjekt.
                if (artikel.Grunddaten.agru_matchcode == 0)
                {
                    throw new System.FormatException("Bildname kann nicht erzeugt werden. Agru_matchcode ist 0. Agru_key_agru: " + artikel.Grunddaten.agru_key_agru);
                }

                
                string bildpfad = bildpfadOrganisator.ErmittleBildpfad(parameter);
                string dateiname = _ErzeugeDateiname(artikel);

                // Path and name are joined by plain string concatenation, so the path from the
                // organizer must already end with a separator.
                _DateiErzeuger.SchreibeDatenInDatei(bildpfad + dateiname, artikel.Ausfuehrung.ArtikelImage);

                _BildSkalierer.VerkleinereUndSpeichereBild(bildpfad + dateiname, kompressionGroesseX, kompressionGroesseY, maximaleDateiGroesse);

                // The name is set only after writing and scaling both succeeded, so a failure
                // leaves the article's previous name untouched.
                artikel.Ausfuehrung.aaus_bild_name = dateiname;
            }
            catch (System.Exception e)
            {
                LogSchreiber.SchreibeLogEintrag(LogLevel.Fehler, "Artikelbild konnte nicht gespeichert werden. Pfad nicht vorhanden oder Datei konnte nicht erzeugt werden!? Agru_key_agru:" + artikel.Grunddaten.agru_key_agru, parameter.UserId,
                "ArtikeldatenImplementation", e);
                return new FehlerObjekt("Das Artikelbild konnte nicht gespeichert werden. Agru_key_agru: " + artikel.Grunddaten.agru_key_agru);
            }

            return fehler;
        }

        private static bool _NichtsZuSpeichern(Artikel artikel)
        {
            return artikel.Ausfuehrung.ArtikelImage == null || artikel.Ausfuehrung.BildStatus == ElementStatus.Geloescht;
        }

        private string _ErzeugeDateiname(Artikel artikel)
        {
            string artikelmatchcode = artikel.Grunddaten.agru_matchcode.ToString(CultureInfo.InvariantCulture);
            // Example: matchcode 12345 and execution key 3 give "12345" + "03" + ".jpg" =
            // "1234503.jpg".
            string ausfuehrung = artikel.Ausfuehrung.aaus_key_aaus.ToString("00"); //  Es muss 2 stellige Zahl erzeugt werden - Padding ergänzen
            string dateiname = artikelmatchcode + ausfuehrung + ".jpg";

            return dateiname;
        }
    }
}
