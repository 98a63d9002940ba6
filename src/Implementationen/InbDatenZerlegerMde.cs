/*
 * Turns one raw Imda record, a text of fields separated by '*', into an InbPosition. _ZerlegeDaten
 * splits the text into _Datenelemente and rejects records whose first field is neither "V" nor
 * "R". _WandelDaten then reads those fields by fixed index and fills the position, its personnel,
 * its branch and its input string. It finally marks the Imda as converted or as unusable.
 */
using GlobaleDefinitionen;
using System;

namespace Implementationen
{
    public class InbDatenZerlegerMde : InbDatenZerlegerBasis
    {
        protected override void _ZerlegeDaten()
        {
            _Datenelemente = _Daten.Split('*');
            if (_Datenelemente.Length == 0 
                || (!string.Equals(_Datenelemente[0],"V") && !string.Equals(_Datenelemente[0],"R")))
            {
                _Fehler.Add("Keine verwertbaren Daten. " + _Daten);
            }
        }

        protected override void _WandelDaten()
        {
            try
            {
                _InbPosition.kabp_kasse = 254;
                // Field 0 picks the position kind: "V" gives 1 and anything else gives 5, which
                // after the check in _ZerlegeDaten can only be "R".
                _InbPosition.kabp_posart = Convert.ToByte(_Datenelemente[0] == "V" ? 1 : 5);
                _InbPosition.kabp_bonpos = _Imda.imda_satznr;
                _InbPosition.kabp_groesse = _Datenelemente[4];
                // Quantity is parsed through Int16, so a non-numeric text or a value outside
                // -32768..32767 throws and ends in the catch below.
                _InbPosition.kabp_menge = (int)Convert.ToInt16(_Datenelemente[5]);
                _InbPosition.kabp_vk_akt = Convert.ToDecimal(_Datenelemente[16]);
                _InbPosition.kabp_memo1 = _Datenelemente[14];
                _InbPosition.kabp_memo2 = _Datenelemente[15];
                _InbPosition.kabp_anr = _Datenelemente[3];
                _InbPosition.kabp_bezeichnung = _Datenelemente[2];
                // Date and price parsing follow the current thread culture. A record with fewer
                // than 17 fields throws IndexOutOfRangeException at the indexes above.
                _InbPosition.kabp_editdat = Convert.ToDateTime(_Datenelemente[1]);
                _InbPosition.kabp_status = 0;
                _ErmittelPersonal();
                _ErmittelFiliale();
                _ErstelleEingabe();
                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFertigGewandelt;
            }
            catch (Exception ex)
            {
                // Any failure, including a short record, stores the full exception text and flags
                // the Imda as unusable instead of throwing to the caller.
                _Fehler.Add(ex.ToString());
                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFehlerDatenNichtNutzbar;
            }
        }

        private void _ErstelleEingabe()
        {
            // Builds quantity*article+size and uses field 2 when field 3 is blank; e.g. fields
            // 5="3", 3=" ", 2="ABC" and 4="42" give "3*ABC+42".
            _InbPosition.kabp_eingabe = _Datenelemente[5] + "*" + 
                (string.IsNullOrWhiteSpace(_Datenelemente[3])? 
                    _Datenelemente[2] : _Datenelemente[3]) +
                "+" + _Datenelemente[4];
        }

        private void _ErmittelFiliale()
        {
            _InbPosition.FiliFili = string.IsNullOrWhiteSpace(_Datenelemente[8]) 
                ? -1 
                : Convert.ToDecimal(_Datenelemente[8]);
            _InbPosition.FiliKurz = _Datenelemente[9];
            _InbPosition.kabp_key_fili = -1; //Diese Information führt hier zu nichts, wird aber noch einmal überprüft. Deswegen muss sie durchgehen.
        }

        private void _ErmittelPersonal()
        {
            _InbPosition.PersPers = string.IsNullOrWhiteSpace(_Datenelemente[6]) 
                ? -1 
                : Convert.ToDecimal(_Datenelemente[6]);
            _InbPosition.PersKurz = _Datenelemente[7];
            _InbPosition.kabp_key_pers = -1; //Diese Information führt hier zu nichts, wird aber noch einmal überprüft. Deswegen muss sie durchgehen.
        }
    }
}
