/*
 * Reports, as a FehlerObjekt, data wrongly imported from a given CSV file.
 */
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class GruppierungsElementListenErsteller : IGruppierungsElementListenErsteller
    {
        private IOrderedEnumerable<Arau> _ArauListeSortiert;
        private IList<GruppierungsElement> _GruppierungsListe;
        private Arau _ArauElementVorher;
        /// <summary>
        /// These counters are bytes, so past 255 entries they wrap around to 0.
        /// </summary>
        private byte _LaengenZähler;
        private byte _StartIndex;
        private byte _IndexZaehler;
        private IList<Arau> _ArtikelnummerAufbauKopie;
        private readonly IObjektKopierer _ObjektKopierer;

        public GruppierungsElementListenErsteller()
            : this(new ObjektKopierer())
        {
        }

        public GruppierungsElementListenErsteller(IObjektKopierer objektKopierer)
        {
            _ObjektKopierer = objektKopierer;
        }

        /// <summary>
        /// Example: elements [3,3,16,17,5,5] in position order become [3,3,15,15,5,5] and yield (3,
        /// Index 0, Laenge 2), (15, 2, 2), (5, 4, 2). Null or empty input returns an empty list.
        /// </summary>
        public IList<GruppierungsElement> ErstelleListe(IList<Arau> artikelnummerAufbau)
        {
            if (artikelnummerAufbau == null || !artikelnummerAufbau.Any())
            {
                return new List<GruppierungsElement>();
            }

            _ArtikelnummerAufbauKopie = _ObjektKopierer.KopiereObjekt(artikelnummerAufbau);
            _InitialisiereVariablen();

            foreach (var arau in _ArauListeSortiert)
            {
                _ErweitereListe(arau);
            }

            // Closes the last run; without this call the final group would be missing.
            _FuegeNeuesArauElementInDieGruppierungslisteEin();

            return _GruppierungsListe;
        }

        private void _InitialisiereVariablen()
        {
            _GruppierungsListe = new List<GruppierungsElement>();
            _LaengenZähler = 0;
            _StartIndex = 0;
            _IndexZaehler = 0;
            _ArauListeSortiert = _ArtikelnummerAufbauKopie.OrderBy(x => x.arau_position);
            // Starting from the first sorted entry means the first iteration compares that entry
            // with itself, so no empty run is emitted.
            _ArauElementVorher = _ArauListeSortiert.First();
        }

        private void _ErweitereListe(Arau arau)
        {
            _FasseFedasArtikelnummerBestandteileZusammen(arau);
            if (_HatSichArtikelaufbauElementGeaendert(arau))
            {
                _FuegeDasElementInDieGruppierungslisteEin();
            }

            // Counting runs after a possible close, so the current entry is counted toward the new
            // run.
            _SetzeZaehlerHoch();
            _MerkeDasVorherigeElement(arau);
        }

        private static void _FasseFedasArtikelnummerBestandteileZusammen(Arau arau)
        {
            if (_FedasArtikelnummeraufbauElement(arau))
            {
                arau.arau_element = 15;
            }
        }

        private void _FuegeDasElementInDieGruppierungslisteEin()
        {
            _FuegeNeuesArauElementInDieGruppierungslisteEin();
            _SetzeIndexFest();
            _SetzeLaengeZurueck();
        }

        private bool _HatSichArtikelaufbauElementGeaendert(Arau arau)
        {
            return arau.arau_element != _ArauElementVorher.arau_element;
        }

        private void _SetzeZaehlerHoch()
        {
            _LaengenZähler++;
            _IndexZaehler++;
        }

        private void _MerkeDasVorherigeElement(Arau arau)
        {
            _ArauElementVorher = arau;
        }

        private void _FuegeNeuesArauElementInDieGruppierungslisteEin()
        {
            _GruppierungsListe.Add(new GruppierungsElement
            {
                Eigenschaft = _ArauElementVorher.arau_element,
                Index = _StartIndex,
                Laenge = _LaengenZähler
            });
        }

        private void _SetzeIndexFest()
        {
            _StartIndex = _IndexZaehler;
        }

        private void _SetzeLaengeZurueck()
        {
            _LaengenZähler = 0;
        }

        private static bool _FedasArtikelnummeraufbauElement(Arau arau)
        {
            return arau.arau_element == 15 || arau.arau_element == 16 || arau.arau_element == 17 || arau.arau_element == 18;
        }
    }
}
