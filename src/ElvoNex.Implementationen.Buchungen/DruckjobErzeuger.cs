/*
 * Turns print bookings into drjo rows and stores the rows of each call as one print job. Erzeuge
 * and both ErzeugeEtikettenDruckJobsFuerBestand overloads only collect rows. _Speichere then
 * stamps every row with the first booking's mandant and user, a fresh key, one shared job number
 * and the print and label types, and saves the list. Initialisiere has to run first so the mapper,
 * stock service and key generator work on the caller's data access.
 */
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Schreibt die Druckjobs (dbo.drjo), die der Druckclient liest, zu Druckbuchungen (BuchungDruck): Etiketten je Position,
    /// eine Karteikarte je Artikel, ein Lieferschein je Filiale. Im Datenzugriff aus Initialisiere, sonst in einem eigenen.
    /// </summary>
    public class DruckjobErzeuger : IDruckjobErzeuger
    {
        /// <summary>
        /// Row kinds written to drjo_art: label, index card and delivery note.
        /// </summary>
        private const string _Etikett = "E";
        private const string _Karteikarte = "K";
        private const string _Lieferschein = "L";

        private readonly IDrjoMapper _Mapper;
        private readonly IAbesService _AbesService;
        private readonly ISchluesselGenerator _SchluesselGenerator;

        public DruckjobErzeuger() : this(new DrjoMapper(), new AbesImplementation(), new SchluesselGenerator("drjo"))
        {
        }

        public DruckjobErzeuger(IDrjoMapper mapper, IAbesService abesService, ISchluesselGenerator schluesselGenerator)
        {
            _Mapper = mapper;
            _AbesService = abesService;
            _SchluesselGenerator = schluesselGenerator;
        }

        public bool NeueDruckJobsErstellen { get; set; }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _Mapper.InitialisiereMapper(dbZugriff);
            _AbesService.InitialisiereImplementation(dbZugriff);
            _SchluesselGenerator.InitialisiereSchluesselGenerator(dbZugriff);
        }

        public FehlerObjekt Erzeuge(IList<IBuchung> buchungen, int druckTyp, string etikettenTyp)
        {
            var zeilen = new List<Drjo>();
            // Bookings that are not BuchungDruck are skipped.
            foreach (var buchung in buchungen.OfType<BuchungDruck>())
            {
                if (buchung.DruckeEtikett)
                {
                    // Creates one label row per position with a positive quantity, carrying that
                    // position's branch, size reference and quantity.
                    zeilen.AddRange(buchung.Positionen.Where(x => x.Menge > 0).Select(x => _ErstelleZeile(buchung, _Etikett, x.KeyFili, x.PosRef, x.Menge)));
                }
                if (buchung.DruckeKarteiKarte)
                {
                    // The index card belongs to the article, so its branch and size reference are
                    // 0 and its quantity is 1.
                    zeilen.Add(_ErstelleZeile(buchung, _Karteikarte, 0, 0, 1));
                }
                if (buchung.DruckeLieferschein)
                {
                    // Creates one delivery-note row per branch holding the summed quantity of all
                    // its positions; unlike labels, no positions are filtered out. Example: branch
                    // 3 with 2 and 5 and branch 7 with 1 give the rows (3, 7) and (7, 1).
                    zeilen.AddRange(buchung.Positionen.GroupBy(x => x.KeyFili).Select(x => _ErstelleZeile(buchung, _Lieferschein, x.Key, 0, x.Sum(y => y.Menge))));
                }
            }
            // Rows of all bookings are saved together, so they share one job number.
            return _Speichere(buchungen, zeilen, druckTyp, etikettenTyp);
        }

        /// <summary>Etiketten fuer den Bestand (abes) der Artikel: bestandsArt 1 die offenen Dispos, 2 den Lagerbestand, 3 beides.</summary>
        public FehlerObjekt ErzeugeEtikettenDruckJobsFuerBestand(IList<IBuchung> buchungen, int bestandsArt, int druckTyp, string etikettenTyp)
        {
            var zeilen = new List<Drjo>();
            foreach (var buchung in buchungen.OfType<BuchungDruck>())
            {
                // Reads every stock row of the booking's article (agru and aaus) across all
                // branches and sizes.
                var bestaende = _AbesService.HoleAlleFuerFilter(buchung.Parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_key_agru, buchung.KeyAgru),
                    Filterkriterium.FilterkriteriumFuer<Abes>(Filtertyp.Und, Operator.Gleich, x => x.abes_key_aaus, buchung.KeyAaus)
                });
                // Only stock rows with a positive quantity for the chosen stock kind become
                // labels. An unknown bestandsArt yields 0 and so no rows.
                zeilen.AddRange(bestaende.Select(x => new { Bestand = x, Menge = _ErmittleMenge(x, bestandsArt) })
                    .Where(x => x.Menge > 0)
                    .Select(x => _ErstelleZeile(buchung, _Etikett, x.Bestand.abes_key_fili, x.Bestand.abes_pos_ref, x.Menge)));
            }
            return _Speichere(buchungen, zeilen, druckTyp, etikettenTyp);
        }

        /// <summary>Etiketten fuer den ganzen Bestand (Bestandsart 2) der Artikel von Wareneingaengen, etwa nach der Saisonfortschreibung.</summary>
        public FehlerObjekt ErzeugeEtikettenDruckJobsFuerBestand(IList<IBuchung> buchungen)
        {
            // Only goods-receipt bookings become label bookings; others are dropped. Uses stock
            // kind 2, print type 0 and no label type.
            return ErzeugeEtikettenDruckJobsFuerBestand(buchungen.OfType<IBuchungWareneingang>()
                .Select(x => (IBuchung)new BuchungDruck { Parameter = x.Parameter, KeyAgru = x.KeyAgru, KeyAaus = x.KeyAaus, DruckeEtikett = true })
                .ToList(), 2, 0, null);
        }

        private static decimal _ErmittleMenge(Abes bestand, int bestandsArt)
        {
            // Example: dispo 4 and stock 6 give 4 for kind 1, 6 for kind 2 and 10 for kind 3.
            return (bestandsArt == 1 || bestandsArt == 3 ? bestand.abes_m_dispo : 0) + (bestandsArt == 2 || bestandsArt == 3 ? bestand.abes_m_bestand : 0);
        }

        private static Drjo _ErstelleZeile(BuchungDruck buchung, string art, int keyFili, byte posRef, decimal menge)
        {
            // Only article, branch, size and quantity are set here; the job fields follow in
            // _Speichere.
            return new Drjo
            {
                drjo_art = art,
                drjo_key_agru = buchung.KeyAgru,
                drjo_key_aaus = buchung.KeyAaus,
                drjo_key_fili = keyFili,
                drjo_pos_ref = posRef,
                drjo_menge = menge
            };
        }

        private FehlerObjekt _Speichere(IList<IBuchung> buchungen, IList<Drjo> zeilen, int druckTyp, string etikettenTyp)
        {
            // Without rows, no job number or keys are fetched and nothing is written. This also
            // means First() below only runs when some booking produced rows.
            if (!zeilen.Any())
            {
                return new FehlerObjekt();
            }
            var parameter = buchungen.First().Parameter;
            // NeueDruckJobsErstellen decides here whether the rows start a new job.
            var jobnummer = _Mapper.HoleJobnummer(parameter, NeueDruckJobsErstellen);
            foreach (var zeile in zeilen)
            {
                zeile.drjo_mandant = parameter.Mandant;
                zeile.drjo_key_drjo = _SchluesselGenerator.HoleSchluesselFuer(parameter);
                zeile.drjo_jobnr = jobnummer;
                zeile.drjo_userid = parameter.UserId;
                zeile.drjo_drucktyp = (short)druckTyp;
                zeile.drjo_etikettentyp = etikettenTyp;
                zeile.Status = ElementStatus.Neu;
            }
            return _Mapper.SpeichereListe(parameter, zeilen);
        }
    }
}
