namespace ElvoNex.Implementationen.Artikelverwaltung.Schaufenster
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElvoNex.GlobaleDefinitionen.Artikelverwaltung;
    using global::Implementationen;
    using global::GlobaleDefinitionen;
    using global::GlobaleDefinitionen.Extensions;

    /// <summary>
    /// Kopiert die Bilder für den Schaufensterexport ins Transferverzeichnis.
    /// </summary>
    public class SchaufensterBildKopierer : BildKopiererBasis<SchaufensterArtikelExport>, ISchaufensterBildKopierer
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterBildKopierer"/>-Klasse.
        /// </summary>
        public SchaufensterBildKopierer()
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SchaufensterBildKopierer"/>-Klasse.
        /// </summary>
        /// <param name="bildpfadOrganisator">Die Instanz des IBildpfadOrganisator.</param>
        /// <param name="shbiService">Die Instanz des SchaufensterBilder-Services.</param>
        /// <param name="verzeichnisBasisOperationen">Die Instanz der IVerzeichnisBasisOperationen.</param>
        /// <param name="dateiBasisOperationen">Die Instanz der IDateiBasisOperationen.</param>
        public SchaufensterBildKopierer(IBildpfadOrganisator bildpfadOrganisator, IShbiService shbiService, IVerzeichnisBasisOperationen verzeichnisBasisOperationen, IDateiBasisOperationen dateiBasisOperationen)
            : base(bildpfadOrganisator, shbiService, verzeichnisBasisOperationen, dateiBasisOperationen)
        {
        }

        /// <summary>
        /// Ruft die Information ab, ob keine Bilder kopiert werden sollen.
        /// </summary>
        /// <param name="exportDaten">Die Instanz der SchaufensterArtikelExport-Liste.</param>
        /// <param name="letzteausfuehrung">Der Zeitpunkt der letzten Ausführung.</param>
        /// <returns>Gibt True zurück, wenn keine Bilder kopiert werden sollen, ansonsten false.</returns>
        protected override bool _BilderNichtKopieren(IEnumerable<SchaufensterArtikelExport> exportDaten, DateTime? letzteausfuehrung)
        {
            // Only empty export data suppresses copying. The time of the last run is ignored here,
            // so every run copies the images of all articles again.
            return _KeineExportdatenVorhanden(exportDaten);
        }

        /// <summary>
        /// Kopiert die Bilder eines Artikels.
        /// </summary>
        /// <param name="artikel">Die Instanz eines SchaufensterArtikelExport-Objekts.</param>
        protected override void _KopiereBilderFuerArtikel(SchaufensterArtikelExport artikel)
        {
            // A failure is logged per article and not rethrown, so one bad article does not abort
            // the caller. The article then keeps an empty UrlBild.
            try
            {
                _KopiereBilderFuer(artikel);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, nameof(SchaufensterBildKopierer));
            }
        }

        /// <summary>
        /// Kopiert die Bilder für den übergebenen Artikel.
        /// </summary>
        /// <param name="artikel">Die Instanz eines SchaufensterArtikelExport-Objekts.</param>
        private void _KopiereBilderFuer(SchaufensterArtikelExport artikel)
        {
            // UrlBild is set for all articles with the same KeyAgru and KeyAaus, so later articles
            // of that group are skipped and their images are copied once. If a group has no
            // images, the value stays empty and the group is processed again for each article.
            if (!string.IsNullOrEmpty(artikel.UrlBild))
            {
                return;
            }

            var bilder = _ErmittleNeueOnlineshopbilderFuer(artikel);
            foreach (var bild in bilder)
            {
                _KopiereBild(bild.shbi_bildnr, bild.shbi_bildname);
            }

            // This runs only after every copy succeeded. If a copy throws, no article of the group
            // gets UrlBild.
            _TrageBilderEin(artikel, bilder);
        }

        /// <summary>
        /// Trägt die Bilder in das SchaufensterArtikelExport-Objekt ein.
        /// </summary>
        /// <param name="artikel">Die Instanz eines SchaufensterArtikelExport-Objekts.</param>
        /// <param name="bilder">Die Instanz mit den Shbi-Bildern.</param>
        private void _TrageBilderEin(SchaufensterArtikelExport artikel, IEnumerable<Shbi> bilder)
        {
            // Joins the image names with commas, for example "a.jpg" and "b.jpg" give
            // "a.jpg,b.jpg". No images give an empty string.
            var uriBilder = bilder
                .Aggregate(
                    string.Empty,
                    (current, bild) => string.IsNullOrEmpty(current) ? bild.shbi_bildname : current + "," + bild.shbi_bildname);

            var artikelListe = _ErmittleArtikelFuer(artikel.KeyAgru, artikel.KeyAaus);
            foreach (var artikel1 in artikelListe)
            {
                artikel1.UrlBild = uriBilder;
            }
        }

        /// <summary>
        /// Ermittelt die Instanzen des SchaufensterArtikelExport mit den übergebenen Keys.
        /// </summary>
        /// <param name="keyAgru">Die Instanz des Agru-Keys.</param>
        /// <param name="keyAaus">Die Instanz des Aaus-Keys.</param>
        /// <returns>Gibt eine Liste mit den zu ermittelnden Elementen zurück.</returns>
        private IEnumerable<SchaufensterArtikelExport> _ErmittleArtikelFuer(int keyAgru, byte keyAaus)
        {
            // The result includes the passed article itself.
            return _Exportdaten.Where(x => x.KeyAgru.Equals(keyAgru) && x.KeyAaus.Equals(keyAaus)).ToList();
        }

        /// <summary>
        /// Ermittelt den Quelldateinamen für das übergebene Bild.
        /// </summary>
        /// <param name="bildNr">Die Instanz der Bildnummer.</param>
        /// <param name="bildname">Der Bildname.</param>
        /// <returns>Gibt den Dateinamen des Quellbildes zurück.</returns>
        protected override string _ErmittleQuellDateinameFuer(int bildNr, string bildname)
        {
            // The path is concatenated without a separator, so the value from
            // _ErmittlePfadFuerBildNr must already end with one.
            return $"{_ErmittlePfadFuerBildNr(bildNr)}{bildname}";
        }

        /// <summary>
        /// Ermittelt den Zieldateinamen für das übergebene Bild.
        /// </summary>
        /// <param name="bildNr">Die Instanz der Bildnummer.</param>
        /// <param name="bildname">Der Bildname.</param>
        /// <returns>Gibt den Dateinamen des Zielbildes zurück.</returns>
        protected override string _ErmittleZielDateinameFuer(int bildNr, string bildname)
        {
            // The target uses the image name only and ignores bildNr. Images with the same name
            // from different numbers overwrite each other in the transfer directory.
            return $"{_Transferpfad.AddBackslash()}{bildname}";
        }
    }
}
