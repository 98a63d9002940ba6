using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;
using ElvoNex;

namespace Implementationen
{
    /// <summary>
    /// Bietet Funktionalität um Bestände zu erstellen
    /// </summary>
    public class AutoBridgeBestandErzeuger : IAutoBridgeBestandErzeuger
    {
        /// <summary>
        /// Stays null until one of the Initialisere overloads has run, and ErzeugeBestaende
        /// dereferences it without a check.
        /// </summary>
        private IList<Fili> _Filialen;
        private readonly IFiliService _FiliService;

        /// <summary>
        /// Gibt die Bestände zurück
        /// </summary>
        public IList<BuchungZugangAbgang> ZugaengeAbgaenge { get; private set; }

        /// <summary>
        /// Initialisiert die Klasse <see cref="AutoBridgeBestandErzeuger"/>
        /// </summary>
        public AutoBridgeBestandErzeuger()
            : this(new FiliImplementation())
        {
        }

        /// <summary>
        /// Initialisiert die Klasse <see cref="AutoBridgeBestandErzeuger"/>
        /// </summary>
        /// <param name="filiService">Der Filialservice</param>
        public AutoBridgeBestandErzeuger(IFiliService filiService)
        {
            // Never cleared in this class, so each ErzeugeBestaende call appends to the bookings
            // from earlier calls.
            ZugaengeAbgaenge = new List<BuchungZugangAbgang>();
            _FiliService = filiService;
        }

        /// <summary>
        /// Initialisiert alle benötigten Properties, welche zur Erstellung der Zugänge nötig sind.
        /// </summary>
        /// <param name="serverParameter">Der <see cref="ServerParameter"/></param>
        public void Initialisere(ServerParameter serverParameter)
        {
            _Filialen = _FiliService.HoleAlle(serverParameter);
        }

        /// <summary>
        /// Initialisiert alle benötigten Properties, welche zur Erstellung der Zugänge nötig sind.
        /// </summary>
        /// <param name="filialen">Die Filialen</param>
        public void Initialisere(IList<Fili> filialen)
        {
            _Filialen = filialen;
        }

        /// <summary>
        /// Erzeugt einen Bestand für den angegebenen <paramref name="keyAgru"/>.
        /// </summary>
        /// <param name="serverParameter">Der <see cref="ServerParameter"/></param>
        /// <param name="keyAgru">Der Key des Artikels, für welchen der Bestand erzeugt werden soll.</param>
        /// <param name="brieGruppe">Die <see cref="Brie"/> Bestände, aus welchen der Bestand aufgebaut werden soll.</param>
        public void ErzeugeBestaende(ServerParameter serverParameter, int keyAgru, IEnumerable<Brie> brieGruppe)
        {
            // One booking is created per distinct branch number in the group.
            var brieFilialen = brieGruppe.GroupBy(x => x.brie_filiale);

            foreach (var brieFiliale in brieFilialen)
            {
                // Rows without a branch, or with branch 0, produce no booking at all.
                if (!brieFiliale.Key.HasValue || brieFiliale.Key.Value == 0)
                {
                    continue;
                }

                // First throws InvalidOperationException when no loaded branch has this number,
                // which aborts the remaining groups of this call.
                var keyFili = _Filialen.First(x => x.fili_fili == brieFiliale.Key.Value).fili_key_fili;
                // Buchdatum is read separately for each branch group, so bookings from one call
                // need not share the same timestamp.
                var buchungZugangAbgang = new BuchungZugangAbgang
                                          {
                                              Bridge = true,
                                              Buchart = 7,
                                              Buchdatum = DatumsHelper.Jetzt(),
                                              Buchgrund = "Bridge",
                                              DruckeEtikett = false,
                                              DruckeKarteiKarte = false,
                                              DruckeLieferschein = false,
                                              KeyAaus = 1,
                                              KeyAgru = keyAgru,
                                              KeyFili = keyFili,
                                              Positionen = new List<BuchungZugangAbgangPosition>(),
                                              Parameter = serverParameter,
                                              DjLieferschein = 0
                                          };

                foreach (var brie in brieFiliale)
                {
                    // Only rows with a positive stock become positions; null, zero and negative
                    // stock are skipped.
                    if (brie.brie_bestand.HasValue && brie.brie_bestand > 0)
                    {
                        var buchungZugangAbgangPosition = new BuchungZugangAbgangPosition
                                                          {
                                                              Menge = brie.brie_bestand.Value,
                                                              PosRef = brie.brie_pos_ref
                                                          };
                        buchungZugangAbgang.Positionen.Add(buchungZugangAbgangPosition);
                    }
                }

                // Added even when no row had positive stock, which leaves a booking with empty
                // Positionen.
                ZugaengeAbgaenge.Add(buchungZugangAbgang);
            }
        }
    }
}
