using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    /// <summary>
    ///     Stellt Funktionalität bereit um anhand einer Liste an Artikelnummeraufbaueinträgen eine Liste an Artikelnummerbestandteilen zu erstellen.
    /// </summary>
    public class ArtikelnummerBestandteileFabrik : IArtikelnummerBestandteileFabrik
    {
        /// <summary>
        ///     Der aktuell zu erstellende Bestandteil.
        /// </summary>
        private IArtikelnummerBestandteil _ArtikelnummerBestandteil;

        /// <summary>
        ///     Die Liste der Artikelnummerbestandteile.
        /// </summary>
        private List<IArtikelnummerBestandteil> _ArtikelnummerBestandteile;

        /// <summary>
        ///     Die Liste der Gruppierungselemente.
        /// </summary>
        private IList<GruppierungsElement> _GruppierungselementListe;

        /// <summary>
        /// The fields above are per-call working state, so one instance must not run ErzeugeFuer
        /// concurrently.
        /// </summary>
        private readonly IGruppierungsElementListenErsteller _GruppierungsElementListenErsteller;

        /// <summary>
        ///     Instanziiert eine neue Instanz der Klasse ArtikelnummerBestandteileFabrik.
        /// </summary>
        public ArtikelnummerBestandteileFabrik() : this(new GruppierungsElementListenErsteller())
        {
            
        }

        /// <summary>
        ///     Instanziiert eine neue Instanz der Klasse ArtikelnummerBestandteileFabrik.
        /// </summary>
        /// <param name="gruppierungsElementListenErsteller">Der zu verwendente Erstelle für die GruppierungselementListe.</param>
        public ArtikelnummerBestandteileFabrik(IGruppierungsElementListenErsteller gruppierungsElementListenErsteller)
        {
            _GruppierungsElementListenErsteller = gruppierungsElementListenErsteller;
        }

        /// <summary>
        ///     Erstellt eine Liste an Artikelnummerbestandteilen, deren Datenobjekte mithilfe der übergenenen Liste an Artikelnummeraufbaueinträge festgelegt wurden.
        /// </summary>
        /// <param name="artikelnummerAufbau">Die Artikelnummeraufbaueinträge durch welche die Artikelnummerbestandteile erstellt werden.</param>
        /// <returns>Die gefüllte Artikelnummerbestandteileliste.</returns>
        public IList<IArtikelnummerBestandteil> ErzeugeFuer(IList<Arau> artikelnummerAufbau)
        {
            // Null or empty input returns a new empty list without calling the list creator.
            if (artikelnummerAufbau == null || !artikelnummerAufbau.Any())
            {
                return new List<IArtikelnummerBestandteil>();
            }

            _GruppierungselementListe = _GruppierungsElementListenErsteller.ErstelleListe(artikelnummerAufbau);
            _ErstelleArtikelbestandteile();
            // Returns the field itself; the next call assigns a new list, so lists returned
            // earlier are not changed later.
            return _ArtikelnummerBestandteile;
        }

        /// <summary>
        ///     Erstellt die Liste an Artikelnummerbestandteilen an Hand einer Liste an Gruppierungselementen.
        /// </summary>
        private void _ErstelleArtikelbestandteile()
        {
            _ArtikelnummerBestandteile = new List<IArtikelnummerBestandteil>();
            // Parts are added in the order the creator returns the elements.
            foreach (GruppierungsElement gruppierungsElement in _GruppierungselementListe)
            {
                _ErstelleArtikelbestandteil(gruppierungsElement);
            }
        }

        /// <summary>
        ///     Erstellt einen konkreten Artikelnummerbestandteil und gibt diesen zurück.
        /// </summary>
        /// <param name="gruppierungsElement">Das Gruppierungselement anhand welchem der Artikelnummerbestandteil erstellt werden soll.</param>
        private void _ErstelleArtikelbestandteil(GruppierungsElement gruppierungsElement)
        {
            // Order matters: create, then configure, add, and finally clear the working reference.
            _ErstelleArtikelnummerBestandteil(gruppierungsElement);
            _SetzeEigenschaftenFuer(gruppierungsElement);
            _FuegeArtikelBestandteilInDieListeEin();
            _SetzeArtikelnummerBestandteilZurueck();
        }

        /// <summary>
        ///     Erstellt einen konkreten Artikelnummerbestandteil.
        /// </summary>
        /// <param name="gruppierungsElement">Das Gruppierungselement anhand welchem der Bestandteil erstellt werden soll.</param>
        private void _ErstelleArtikelnummerBestandteil(GruppierungsElement gruppierungsElement)
        {
            // The codes match the Artikeleigenschaft list in ArtikelnummerBestandteilBasis. Each
            // of 201-204 builds the same class with a different character.
            switch (gruppierungsElement.Eigenschaft)
            {
                case 102:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilWgru();
                    break;

                case 5:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilAbsa();
                    break;

                case 1:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilFarb();
                    break;

                case 2:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilMatr();
                    break;

                case 15:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilFedas();
                    break;

                case 6:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilFutt();
                    break;

                case 4:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilWeit();
                    break;

                case 7:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSohl();
                    break;

                case 8:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilErle();
                    break;

                case 9:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilBran();
                    break;

                case 3:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilForm();
                    break;

                case 100:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSais();
                    break;

                case 200:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilLfdNr();
                    break;

                case 201:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSonderzeichen("-");
                    break;

                case 202:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSonderzeichen("+");
                    break;

                case 203:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSonderzeichen("_");
                    break;

                case 204:
                    _ArtikelnummerBestandteil = new ArtikelnummerBestandteilSonderzeichen(".");
                    break;

                default:
                    // An unknown code aborts the whole call; no partial list is returned.
                    throw new InvalidDataException("Artikelnummerbestandteil konnte nicht erstellt werden.");
            }
        }

        /// <summary>
        ///     Setzt die entsprechenden Einstellungen im konkreten Bestandteil nach Maßgabe des entsprechenden Gruppierungselementes.
        /// </summary>
        /// <param name="gruppierungsElement">Das Gruppierungselement auf welcher der Bestandteil erstellt wurde.</param>
        private void _SetzeEigenschaftenFuer(GruppierungsElement gruppierungsElement)
        {
            if (_ArtikelnummerBestandteil == null)
            {
                return;
            }
            // The int code is cast directly to the enum. Index and Laenge are bytes, so Startindex
            // and Laenge lie in 0-255.
            _ArtikelnummerBestandteil.Artikeleigenschaft = (Artikeleigenschaft) gruppierungsElement.Eigenschaft;
            _ArtikelnummerBestandteil.Startindex = gruppierungsElement.Index;
            _ArtikelnummerBestandteil.Laenge = gruppierungsElement.Laenge;
        }

        /// <summary>
        ///     Fügt den Artikelnummerbestandteil der Liste der Artikelnummerbestandteile hinzu.
        /// </summary>
        private void _FuegeArtikelBestandteilInDieListeEin()
        {
            if (_ArtikelnummerBestandteile == null)
            {
                return;
            }
            // A null part would also be added; the switch above always assigns a part or throws.
            _ArtikelnummerBestandteile.Add(_ArtikelnummerBestandteil);
        }

        /// <summary>
        ///     Setzt die Referenz zum Artikelnummerbestandteil wieder zurück auf null.
        /// </summary>
        private void _SetzeArtikelnummerBestandteilZurueck()
        {
            // Cleared so a configured part is not held beyond this element.
            _ArtikelnummerBestandteil = null;
        }
    }
}
