/*
 * Converts a cash register record into a receipt position; the record is a list of "@name=value"
 * entries, separated by comma and space, whose first entry must be "@Object=kabp". _ZerlegeDaten
 * splits the text and checks that first entry. _WandelDaten then looks up each field by name and
 * converts it through typed helpers, all built on _ErmittleStringWert. The helpers map absent,
 * blank or .NULL. values to 0 or null, with some bool fields then defaulting to false, and any
 * conversion error marks the whole record as unusable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GlobaleDefinitionen;


namespace Implementationen
    {
    public class InbDatenZerlegerKasse : InbDatenZerlegerBasis
        {
        #region Declarations
        /// <summary>
        /// Marker for an explicit null value; _ErmittleStringWert turns an exact match into an
        /// empty string.
        /// </summary>
        private const string _NullWert = ".NULL.";
        #endregion


        #region Methods


        /// <summary>
        /// Zerlegt die Daten
        /// </summary>
        protected override void _ZerlegeDaten()
            {
            // A value that itself contains a comma followed by a space is split into two entries.
            _Datenelemente = _Daten.Split(new[] { ", "}, StringSplitOptions.RemoveEmptyEntries);

            // The comparison is exact and case-sensitive, and empty input also fails here because
            // RemoveEmptyEntries leaves no element.
            if (_Datenelemente.Length == 0 || !string.Equals(_Datenelemente[0], "@Object=kabp"))
                {
                _Fehler.Add("Keine verwertbaren Daten. " + _Daten);
                }
            }


        /// <summary>
        /// Wandelt die Daten
        /// </summary>
        protected override void _WandelDaten()
            {
            // Fields are read in order, and the first failing conversion jumps to the catch,
            // leaving earlier fields set and later ones untouched.
            try
                {
                _InbPosition.Referenz = _ErmittleStringWert("@kabp_referenz");
                _InbPosition.kabp_posart = (byte?)_ErmittleNullableIntWert("@kabp_posart");
                _InbPosition.kabp_key_fili = _ErmittleIntWert("@kabp_key_fili");
                _InbPosition.kabp_kasse = (byte)_ErmittleIntWert("@kabp_kasse");
                _InbPosition.kabp_key_kast = _ErmittleIntWert("@kabp_key_kast");
                _InbPosition.kabp_bonnr = _ErmittleIntWert("@kabp_bonnr");
                _InbPosition.kabp_bonpos = _ErmittleIntWert("@kabp_bonpos");
                _InbPosition.kabp_key_pers = _ErmittleIntWert("@kabp_key_pers");
                _InbPosition.kabp_anr = _ErmittleStringWert("@kabp_anr");
                _InbPosition.kabp_key_agru = _ErmittleNullableIntWert("@kabp_key_agru");
                _InbPosition.kabp_key_aaus = (byte?)_ErmittleNullableIntWert("@kabp_key_aaus");
                _InbPosition.kabp_pos_ref = (byte?)_ErmittleNullableIntWert("@kabp_pos_ref");
                _InbPosition.kabp_groesse = _ErmittleStringWert("@kabp_groesse");
                _InbPosition.kabp_menge = _ErmittleNullableIntWert("@kabp_menge");
                _InbPosition.kabp_vk_soll = _ErmittleNullableDezimalWert("@kabp_vk_soll");
                _InbPosition.kabp_vk_akt = _ErmittleDezimalWert("@kabp_vk_akt");
                _InbPosition.kabp_eingabe = _ErmittleStringWert("@kabp_eingabe");
                _InbPosition.kabp_mwst = _ErmittleNullableDezimalWert("@kabp_mwst");
                _InbPosition.kabp_status = (byte)_ErmittleIntWert("@kabp_status");
                _InbPosition.kabp_bezeichnung = _ErmittleStringWert("@kabp_bezeichnung");
                _InbPosition.kabp_warengrp = _ErmittleStringWert("@kabp_warengrp");
                _InbPosition.kabp_rabatt = _ErmittleStringWert("@kabp_rabatt");
                _InbPosition.kabp_gesamt = _ErmittleDezimalWert("@kabp_gesamt");
                _InbPosition.kabp_redgru = _ErmittleStringWert("@kabp_redgru");
                _InbPosition.kabp_reklgru = _ErmittleStringWert("@kabp_reklgru");
                _InbPosition.kabp_set = _ErmittleBoolWert("@kabp_set");
                _InbPosition.kabp_fehler = (short?)_ErmittleNullableIntWert("@kabp_fehler");
                _InbPosition.kabp_rabatt_betrag = _ErmittleDezimalWert("@kabp_rabatt_betrag");
                _InbPosition.kabp_mwst_betrag = _ErmittleDezimalWert("@kabp_mwst_betrag");
                _InbPosition.kabp_datumbis = _ErmittleDatumWert("@kabp_datumbis");
                _InbPosition.kabp_memo1 = _ErmittleStringWert("@kabp_memo1");
                _InbPosition.kabp_memo2 = _ErmittleStringWert("@kabp_memo2");
                _InbPosition.kabp_editor = (short)_ErmittleIntWert("@kabp_editor");
                // Unlike kabp_datumbis, the edit date is required: a missing or blank value makes
                // .Value throw InvalidOperationException, which is caught below.
                _InbPosition.kabp_editdat = _ErmittleDatumWert("@kabp_editdat").Value;
                _InbPosition.kabp_vkakt_hauswaer = _ErmittleDezimalWert("@kabp_vkakt_hauswaer");
                _InbPosition.kabp_vksoll_hauswaer = _ErmittleDezimalWert("@kabp_vksoll_hauswaer");
                _InbPosition.kabp_awal_key_fili = _ErmittleNullableIntWert("@kabp_awal_key_fili");
                _InbPosition.kabp_awal_kasse = (byte?)_ErmittleNullableIntWert("@kabp_awal_kasse");
                _InbPosition.kabp_awal_key_kast = _ErmittleNullableIntWert("@kabp_awal_key_kast");
                _InbPosition.kabp_awal_bonnr = _ErmittleNullableIntWert("@kabp_awal_bonnr");
                _InbPosition.kabp_awal_bonpos = _ErmittleNullableIntWert("@kabp_awal_bonpos");
                _InbPosition.kabp_agru_prwert = _ErmittleNullableDezimalWert("@kabp_agru_prwert");
                _InbPosition.kabp_agru_prae = _ErmittleStringWert("@kabp_agru_prae");
                _InbPosition.kabp_vk_ist = _ErmittleDezimalWert("@kabp_vk_ist");
                _InbPosition.kabp_vkist_hauswaer = _ErmittleDezimalWert("@kabp_vkist_hauswaer");
                _InbPosition.kabp_rundung = _ErmittleDezimalWert("@kabp_rundung");
                _InbPosition.kabp_rundung_mwst = _ErmittleDezimalWert("@kabp_rundung_mwst");
                _InbPosition.kabp_vkist_gesamt = _ErmittleDezimalWert("@kabp_vkist_gesamt");
                _InbPosition.kabp_mwst_gesamt = _ErmittleDezimalWert("@kabp_mwst_gesamt");
                _InbPosition.kabp_vk_vksoll = _ErmittleDezimalWert("@kabp_vk_vksoll");
                // For these non-nullable fields a null bool result collapses to false.
                _InbPosition.kabp_direktbuchung = _ErmittleBoolWert("@kabp_direktbuchung") ?? false;
                _InbPosition.kabp_zugabe = (byte)_ErmittleIntWert("@kabp_zugabe");
                _InbPosition.kabp_tbst_was = _ErmittleIntWert("@kabp_tbst_was");
                _InbPosition.kabp_tbst_wo = _ErmittleIntWert("@kabp_tbst_wo");
                _InbPosition.kabp_hat_ersatz = _ErmittleBoolWert("@kabp_hat_ersatz") ?? false;
                _InbPosition.kabp_retourennummer = _ErmittleStringWert("@kabp_retourennummer");
                _InbPosition.kabp_lagerretoure = _ErmittleBoolWert("@kabp_lagerretoure") ?? false;
                _InbPosition.kabp_gwv = _ErmittleBoolWert("@kabp_gwv") ?? false;
                _InbPosition.kabp_mwst_typ = (short)_ErmittleIntWert("@kabp_mwst_typ");
                _InbPosition.kabp_basispreis = _ErmittleDezimalWert("@kabp_basispreis");

                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFertigGewandelt;
                }
            catch (Exception ex)
                {
                _Fehler.Add(ex.ToString());
                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFehlerDatenNichtNutzbar;
                }
            }


        private string _ErmittleStringWert(string feld)
            {
            foreach (var wert in _Datenelemente)
                {
                if (!string.IsNullOrWhiteSpace(wert))
                    {
                    var daten = wert.Split('=');
                    
                    if (daten[0].IndexOf(feld, StringComparison.Ordinal) != -1)
                        {
                        // The .NULL. check runs before Trim, so a padded marker comes back trimmed
                        // as ".NULL." and is left to the callers to catch.
                        return daten[1] == _NullWert ? string.Empty : daten[1].Trim();
                        }
                    }
                }

            return null;
            }


        private int _ErmittleIntWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // This also catches that trimmed .NULL. marker; missing or blank values give 0, and
            // Convert.ToInt32 uses the current culture and throws on non-numeric text.
            return string.IsNullOrWhiteSpace(str) || str == _NullWert ? 0 : Convert.ToInt32(str);
            }


        private DateTime? _ErmittleDatumWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // Missing or blank gives null; otherwise the text is parsed in the current culture's
            // date format.
            return string.IsNullOrWhiteSpace(str) ? (DateTime?)null : Convert.ToDateTime(str);
            }


        private decimal? _ErmittleNullableDezimalWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // Same null mapping as the date helper, with a current-culture decimal parse, so the
            // decimal separator depends on the culture the import runs under.
            return string.IsNullOrWhiteSpace(str) ? (decimal?)null : Convert.ToDecimal(str);
            }


        private decimal _ErmittleDezimalWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // Non-nullable variant: missing or blank gives 0.
            return string.IsNullOrWhiteSpace(str) ? 0 : Convert.ToDecimal(str);
            }


        private int? _ErmittleNullableIntWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // Missing or blank gives null, letting callers tell an absent value from 0.
            return string.IsNullOrWhiteSpace(str) ? (int?)null : Convert.ToInt32(str);
            }


        private bool? _ErmittleBoolWert(string feld)
            {
            var str = _ErmittleStringWert(feld);

            // Any non-zero integer is true, e.g. "1" or "2", and "0" is false; text such as "true"
            // throws FormatException.
            return string.IsNullOrWhiteSpace(str) || str == _NullWert ? (bool?)null : Convert.ToInt32(str) != 0;
            }
        #endregion
        }
    }
