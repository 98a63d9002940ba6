/*
 * Provides the common sequence for turning one import record into an InbPosition, leaving the
 * actual splitting and conversion to subclasses. Zerlege stores the record, resets the error
 * object and the position, prepares the raw data text and copies the key values. It then runs the
 * subclass split step and, only if that reported no error, the conversion step. Afterwards the
 * position gets its corrected flag and a display text for its position type. The result stays in
 * protected fields, so each call replaces the position exposed by InbPosition.
 */
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    ///     Zerlegt und Wandelt die Daten aus einem Importdatensatz in eine InbPosition
    /// </summary>
    public abstract class InbDatenZerlegerBasis : IInbDatenZerleger
    {
        protected string[] _Datenelemente;
        protected string _Daten;
        protected GlobaleDefinitionen.FehlerObjekt _Fehler;
        protected GlobaleDefinitionen.Imda _Imda;
        protected InbPosition _InbPosition;

        public InbPosition InbPosition
        {
            get { return _InbPosition; }
        }

        public GlobaleDefinitionen.FehlerObjekt Zerlege(Imda imda)
        {
            _PruefeParameter(imda);
            _Initialisiere();

            return _Zerlege();
        }

        protected GlobaleDefinitionen.FehlerObjekt _Zerlege()
        {
            // Blank data returns a new error object instead of _Fehler; the position then holds
            // only the key values, without status or Vorgang.
            if (string.IsNullOrWhiteSpace(_Daten))
            {
                return new FehlerObjekt("Keine Daten");
            }

            _ZerlegeDaten();

            // Conversion is skipped once splitting has reported an error, but status and Vorgang
            // are still filled below.
            if (!_Fehler.HatFehler())
            {
                _WandelDaten();
            }

            _ErgaenzeDatenDatenZurAnzeige();

            return _Fehler;
        }

        private void _ErgaenzeDatenDatenZurAnzeige()
        {
            if (_InbPosition == null)
            {
                return;
            }

            _SetzeStatus();
            _TrageVorgangEin();
        }

        private void _SetzeStatus()
        {
            // Any non-zero import status marks the position as already corrected.
            _InbPosition.BereitsKorrigiert = !(_Imda.imda_status == 0);
        }

        private void _TrageVorgangEin()
        {
            // The position is read through a Kabp cast to get its position type.
            var posArt = ((Kabp) _InbPosition).kabp_posart;

            // Codes without a case, such as 14, leave Vorgang unchanged.
            switch (posArt)
            {
                case 1:
                    _InbPosition.Vorgang = "Verkauf";
                    break;
                case 2:
                    _InbPosition.Vorgang = "Auswahlverkauf";
                    break;
                case 3:
                    _InbPosition.Vorgang = "Auswahl";
                    break;
                case 4:
                    _InbPosition.Vorgang = "Retoure";
                    break;
                case 5:
                    _InbPosition.Vorgang = "Rücknahme";
                    break;
                case 6:
                    _InbPosition.Vorgang = "Auswahlrücknahme";
                    break;
                case 7:
                    _InbPosition.Vorgang = "Anzahlung";
                    break;
                case 8:
                    _InbPosition.Vorgang = "Reservierung";
                    break;
                case 9:
                    _InbPosition.Vorgang = "Geschenkbon";
                    break;
                case 10:
                    _InbPosition.Vorgang = "Setverkauf";
                    break;
                case 11:
                    _InbPosition.Vorgang = "Service";
                    break;
                case 12:
                    _InbPosition.Vorgang = "Reparatur";
                    break;
                case 13:
                    _InbPosition.Vorgang = "Gutschrift";
                    break;
                case 50:
                    _InbPosition.Vorgang = "Ausgabekonten";
                    break;
                case 51:
                    _InbPosition.Vorgang = "Kundenbestellung";
                    break;
                case 60:
                    _InbPosition.Vorgang = "Belegzahlung";
                    break;
                case 90:
                    _InbPosition.Vorgang = "Versandkosten";
                    break;
            }
        }

        protected void _Initialisiere()
        {
            _Fehler = new FehlerObjekt();
            _InbPosition = new InbPosition();
            // Trimming happens before the comma check, so "a,b, " becomes "a,b" after the next
            // step.
            _Daten = string.IsNullOrWhiteSpace(_Imda.imda_daten) ? string.Empty : _Imda.imda_daten.Trim();

            // Only one trailing comma is removed: "a,b,," becomes "a,b,".
            if (_Daten.EndsWith(","))
            {
                _Daten = _Daten.Substring(0, _Daten.Length - 1);
            }

            _TrageSchluesselWerteEin();
        }

        private void _TrageSchluesselWerteEin()
        {
            _InbPosition.Mandant = _Imda.imda_mandant;
            _InbPosition.ImportTyp = _Imda.imda_importtyp;
            _InbPosition.ImportNr = _Imda.imda_importnr;
            _InbPosition.SatzNr = _Imda.imda_satznr;
        }

        private void _PruefeParameter(Imda imda)
        {
            if (imda == null)
            {
                throw new System.ArgumentNullException(nameof(imda));
            }

            // The record is stored here so that _Initialisiere and the later steps can read it.
            _Imda = imda;
        }

        protected abstract void _WandelDaten();

        protected abstract void _ZerlegeDaten();
    }
}
