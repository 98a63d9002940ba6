/*
 * Base for filling the goods movements (wabe) of a booking type T. Initialisiere must run first so
 * that both the wabe service and the key generator work on one database access. Fuelle then
 * deletes the movements that the subclass selects and, only if that reported no error, saves the
 * list the subclass builds. Subclasses can use the pc-name filter and the composite reference
 * helper for this.
 */
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Fuellt die Warenbewegungen (wabe) einer Buchung: die bisherigen des Rechners (PcName) werden geloescht, die der Buchung
    /// angelegt. Jede bekommt als Referenz Filiale, einen Schluessel der Buchung und ihre laufende Nummer.
    /// </summary>
    public abstract class WabeFuellerBasis<T> where T : IBuchung
    {
        protected readonly IWabeService _WabeService;
        protected readonly ISchluesselGenerator _SchluesselGenerator;

        protected WabeFuellerBasis() : this(new WabeImplementation(), new SchluesselGenerator("wabe"))
        {
        }

        protected WabeFuellerBasis(IWabeService wabeService, ISchluesselGenerator schluesselGenerator)
        {
            _WabeService = wabeService;
            _SchluesselGenerator = schluesselGenerator;
        }

        public void Initialisiere(IDbZugriff dbZugriff)
        {
            _WabeService.InitialisiereImplementation(dbZugriff);
            _SchluesselGenerator.InitialisiereSchluesselGenerator(dbZugriff);
        }

        public FehlerObjekt Fuelle(T buchung)
        {
            var fehler = _LoescheWarenbewegungenFuer(buchung);
            // A deletion error is returned as it is, and nothing new is stored.
            return fehler.HatFehler() ? fehler : _WabeService.SpeichereListe(buchung.Parameter, _ErstelleWarenbewegungslisteAus(buchung));
        }

        public FehlerObjekt LoescheWarenbewegungenFuer(T buchung)
        {
            return _LoescheWarenbewegungenFuer(buchung);
        }

        protected abstract FehlerObjekt _LoescheWarenbewegungenFuer(T buchung);

        protected abstract IList<Wabe> _ErstelleWarenbewegungslisteAus(T buchung);

        protected IList<Filterkriterium> _ErstelleFilterFuer(string pcName)
        {
            return Filterkriterium.FilterkriterienFuer<Wabe>(Filtertyp.Und, Operator.Gleich, x => x.wabe_pcname, pcName);
        }

        /// <summary>
        /// The reference is branch, booking key and running number joined by hyphens. For example,
        /// 12, 4711 and 3 give "12-4711-3".
        /// </summary>
        protected string _ErstelleSchluesselAus(int keyFili, int schluessel, int lfdNr)
        {
            return keyFili + "-" + schluessel + "-" + lfdNr;
        }
    }
}
