/*
 * Produces a new return voucher number. Ermittle resets the error object, reads a prefix from a
 * configuration service, draws a new number from a key generator, and stores prefix plus
 * zero-padded number in the returned FehlerObjekt as EingefuegterSchluessel. Each failure,
 * exceptions included, is added to that same object and logged, and later steps stop once it
 * reports an error. Both services receive their database access through InitialisiereDbZugriff.
 */
namespace Implementationen
{
    using System;
    using System.Globalization;

    using ElvoNex.Datenzugriff;

    using ElvoNex.Implementationen.Artikelverwaltung;

    using GlobaleDefinitionen;

    /// <summary>
    /// Ermittelt neue Gutscheinnummern für Retouren.
    /// </summary>
    public class RetourenGutscheinnummerErmittler : IRetourenGutscheinnummerErmittler
    {
        #region Felder

        private readonly ISchluesselGeneratorBasis _SchluesselGenerator;

        private readonly IOptiService _OptiService;

        /// <summary>
        /// Result and error carrier of the current Ermittle call; recreated on each call and handed
        /// back to the caller.
        /// </summary>
        private FehlerObjekt _Fehler;

        private ServerParameter _ServerParameter;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public RetourenGutscheinnummerErmittler()
            : this(new OptiImplementation(), new SchluesselGeneratorBasis())
        {
        }

        /// <summary>
        /// Parameterisierte Konstruktor
        /// </summary>
        public RetourenGutscheinnummerErmittler(IOptiService optiService, ISchluesselGeneratorBasis schluesselGenerator)
        {
            _OptiService = optiService;
            _SchluesselGenerator = schluesselGenerator;
        }

        #endregion

        #region IRetourenGutscheinnummerErmittler Membres

        /// <summary>
        /// Initialisiert alle Abhängigkeiten.
        /// </summary>
        /// <param name="dbZugriff">Datenbankzugriff.</param>
        public void InitialisiereDbZugriff(IDbZugriff dbZugriff)
        {
            // Hands the database access to both services that Ermittle relies on.
            _SchluesselGenerator.Initialisiere(dbZugriff);
            _OptiService.InitialisiereImplementation(dbZugriff);
        }

        /// <summary>
        /// Die Ermittlung.
        /// </summary>
        /// <param name="parameter">Die Parameter.</param>
        /// <returns>Ergebnis der Ermittlung</returns>
        public FehlerObjekt Ermittle(ServerParameter parameter)
        {
            // Creates a fresh FehlerObjekt, so errors of an earlier call do not carry over.
            _Initialisiere(parameter);

            try
            {
                _Ermittle();
            }
            catch (Exception ex)
            {
                // Any exception from the steps becomes an entry in the returned object instead of
                // propagating, so the caller has to check HatFehler.
                _ErstelleFehlerUndSchreibeLogEintrag(ex.ToString());
            }

            return _Fehler;
        }

        #endregion

        private void _Initialisiere(ServerParameter parameter)
        {
            _ServerParameter = parameter;
            _Fehler = new FehlerObjekt();
        }

        #region Ermittle

        private void _Ermittle()
        {
            string praefix = _ErmittleDasPraefixFuerGutscheinNummer();

            // Stops when no prefix was found, so no key number is drawn.
            if (_Fehler.HatFehler())
            {
                return;
            }

            int gutscheinNummer = _HoleNeueGutscheinNummer();

            // A number of 0 or below was recorded as an error, and no key is built.
            if (_Fehler.HatFehler())
            {
                return;
            }

            // The number is padded with zeros to 10 digits, e.g. prefix R and number 42 give
            // R0000000042; a positive int has at most 10 digits, so the number part is always
            // exactly 10 characters.
            string schluessel = praefix + gutscheinNummer.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0');
            _Fehler.EingefuegterSchluessel = schluessel;
        }

        #endregion

        #region _ErmittleDasPraefixFuerGutscheinNummer

        private string _ErmittleDasPraefixFuerGutscheinNummer()
        {
            // A null or empty value counts as missing.
            string praefix = _OptiService.HoleStringWert(_ServerParameter, 6005);

            if (!string.IsNullOrEmpty(praefix))
            {
                return praefix;
            }

            _ErstelleFehlerUndSchreibeLogEintrag("RetourenGutscheinnummerErmittler: Präfix für die Gutscheinnummer nicht gefunden.");
            return string.Empty;
        }

        #endregion

        #region _HoleNeueGutscheinNummer

        private int _HoleNeueGutscheinNummer()
        {
            int gutscheinNummer = _SchluesselGenerator.HoleSchluesselFuer(_ServerParameter, "rgnr");

            // Only positive values are accepted as a new number.
            if (gutscheinNummer > 0)
            {
                return gutscheinNummer;
            }

            _ErstelleFehlerUndSchreibeLogEintrag("RetourenGutscheinnummerErmittler: Fehler beim Ermitteln der neuen Gutscheinnummer.");
            return gutscheinNummer;
        }

        #endregion

        #region _ErstelleFehlerUndSchreibeLogEintrag

        private void _ErstelleFehlerUndSchreibeLogEintrag(string fehler)
        {
            _Fehler.Add(fehler, null);
            // Logs the whole error object, so with several errors each log entry repeats the
            // earlier ones too.
            ElvoNex.LogSchreiber.SchreibeLogEintragUndGebeFehlerObjektZurueck(_ServerParameter, _Fehler);
        }

        #endregion
    }
}
