/*
 * Parses one import record of <Column>name</Column><Value>value</Value> pairs, led by a header or
 * a detail prefix, into a receipt position. _ZerlegeDaten picks the transaction kind from the
 * prefix and splits the text into pairs, and _WandelDaten then fills a dictionary from them. A
 * header record only stores its dictionary in _Header and clears _InbPosition. A detail record
 * combines its own values with the last stored header to fill _InbPosition. Header values
 * therefore carry over between calls on the same instance, so a header must be processed before
 * its details; the factory hands out one shared instance for this kind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GlobaleDefinitionen;


namespace Implementationen
{
    public class InbDatenZerlegerAca : InbDatenZerlegerBasis
    {
        #region Declarations
        /// <summary>
        /// Each pair ends with the closing value tag plus a comma, so splitting on this leaves
        /// every element shaped as "&lt;Column&gt;name&lt;/Column&gt;&lt;Value&gt;value", without
        /// the closing value tag.
        /// </summary>
        private const string _Trennzeichen           = "</Value>,";
        private const string _TransactionHeader      = "ZXOSC_IMP_TransactionHeader=";
        private const string _TransactionDetail      = "ZXOSC_IMP_TransactionDetail=";
        private const string _StartColumnTag         = "<Column>";
        private const string _EndColumnTag           = "</Column>";
        private const string _StartValueTag          = "<Value>";
        private const string _EndValueTag            = "</Value>";

        /// <summary>
        /// Holds one of the two prefix constants, which also serve as the case labels in
        /// _WandelDaten; it is left unchanged when neither prefix matches.
        /// </summary>
        private string                         _TransactionArt;
        /// <summary>
        /// Keeps the last header's values across calls, and every following detail reads it; until
        /// a header has been processed on this instance it is null, and a detail then fails with an
        /// exception that _WandleDetail catches.
        /// </summary>
        private Dictionary<string, string>     _Header;
        private Dictionary<string, string>     _Detail;

        #endregion


        #region Methods


        /// <summary>
        /// Zerlegt die Daten
        /// </summary>
        protected override void _ZerlegeDaten()
        { 
            // Must run first: on an unknown prefix it records an error, and the return below skips
            // the split.
            _ErmittleTransactionart();
            if (_Fehler.HatFehler())
                {
                return;
                }
            // Letzten Tag </Value> löschen
            if (_Daten.EndsWith(_EndValueTag))
                {
                _Daten = _Daten.Substring(0, _Daten.Length - _EndValueTag.Length);
                }

            // The prefix stays inside the first element; _ErmittleWert ignores it because it
            // searches for the column tag anywhere in the element.
            _Datenelemente = _Daten.Split(new[] {_Trennzeichen}, StringSplitOptions.RemoveEmptyEntries);
            }


        private void _ErmittleTransactionart()
            {
            // The length check guards Substring, which would throw on data shorter than the
            // prefix.
            if (_Daten.Length >= _TransactionHeader.Length && _Daten.Substring(0, _TransactionHeader.Length) == _TransactionHeader)
                {
                _TransactionArt = _TransactionHeader;
                return;
                }

            if (_Daten.Length >= _TransactionDetail.Length && _Daten.Substring(0, _TransactionDetail.Length) == _TransactionDetail)
                {
                _TransactionArt = _TransactionDetail;
                return;
                }

            _Fehler.Add("Keine verwertbaren Daten. " + _Daten);
            }


        /// <summary>
        /// Wandelt die Daten
        /// </summary>
        protected override void _WandelDaten()
            {
            // If _TransactionArt matches neither constant, no case runs and nothing is converted.
            switch (_TransactionArt)
                {           
                case _TransactionHeader:
                    _WandelTransactionHeader();
                    break;

                case _TransactionDetail:
                    _WandleTransactionDetail();
                    break;
                }
            }


        private void _WandelTransactionHeader()
            {
            _ErstelleHeader();
            _TrageWerteEinFuer(_Header);

            // A header record produces no position of its own, so _InbPosition is cleared.
            _SetzeInbPositionZurück();
            }


        private void _ErstelleHeader()
            {
            _Header = new Dictionary<string, string>();
            }


        private void _TrageWerteEinFuer(IDictionary<string, string> dictionary)
            {
            foreach (var element in _Datenelemente)
                {
                _ErmittleWert(element, dictionary);
                }
            }


        private void _ErmittleWert(string element, IDictionary<string, string> dictionary)
            {
            // Example: "<Column>StoreCode</Column><Value>12" gives the key "StoreCode", the text
            // between the column tags, and the value "12", everything after the 7-character value
            // tag. If the closing column tag is missing, endpos is -1 and Substring throws.
            int    inspos = element.IndexOf(_StartColumnTag, StringComparison.Ordinal) + _StartColumnTag.Length;
            int    endpos  = element.IndexOf(_EndColumnTag, StringComparison.Ordinal);
            string key     = element.Substring(inspos, endpos - inspos);

            inspos      = element.IndexOf(_StartValueTag, StringComparison.Ordinal) + _StartValueTag.Length;
            string wert = element.Substring(inspos);

            // A repeated column keeps the last value seen.
            if (!dictionary.ContainsKey(key))
                {
                dictionary.Add(key, wert);
                }
            else
                {
                dictionary[key] = wert;
                }
            }


        private void _SetzeInbPositionZurück()
            {
            _InbPosition = null;
            }


        private void _WandleTransactionDetail()
            {
            // _Detail is recreated for each detail record so no value leaks over from the previous
            // detail, while _Header is deliberately not reset here.
            _ErstelleDetail();
            _TrageWerteEinFuer(_Detail);
            _WandleDetail();
            }


        private void _ErstelleDetail()
            {
            _Detail = new Dictionary<string, string>();
            }


        private void _WandleDetail()
            {
            // Any exception from parsing or a missing key is caught below and marks the whole
            // record as unusable; fields assigned before the failure keep their values.
            try
                {
                // The indexer throws KeyNotFoundException when a column is absent, and
                // Convert.ToDecimal, ToInt32 and ToDateTime parse with the current culture.
                _InbPosition.FiliFili                = Convert.ToDecimal(_Header["StoreCode"]);
                // An empty ClientNumber yields null instead of a parse error.
                _InbPosition.KundKund                = !string.IsNullOrEmpty(_Header["ClientNumber"]) ? (Decimal?)Convert.ToDecimal(_Header["ClientNumber"]) : null;
                _InbPosition.KeyMwkz                 = _ErmittleMwstKz();
                _InbPosition.kabp_anr                = _Detail["ScannedSKUNumber"];
                _InbPosition.kabp_bonnr              = Convert.ToInt32(_Header["TransactionNumber"]);
                _InbPosition.kabp_bonpos             = Convert.ToInt32(_Detail["LineNumber"]);
                _InbPosition.kabp_eingabe            = _Detail["ScannedSKUNumber"];
                _InbPosition.kabp_kasse              = Convert.ToByte(_Header["TerminalCode"]);
                _InbPosition.kabp_key_fili           = Convert.ToInt32(_Header["StoreXID"]);
                _InbPosition.kabp_key_pers           = Convert.ToInt32(_Detail["CommissionEmployeeXID"]);
                _InbPosition.kabp_menge              = _Detail["Qty"] != null ? Convert.ToInt32(_Detail["Qty"]) : (int?)null;
                // RecordType "R" maps to 5 and anything else to 1; likewise isItemVoid "T" gives
                // status 4 and anything else 9.
                _InbPosition.kabp_posart             = (byte)(_Detail["RecordType"] == "R" ? 5 : 1);
                _InbPosition.kabp_redgru             = _ErmittleReduzierungsgrund();
                _InbPosition.kabp_status             = (byte) (_Detail["isItemVoid"] == "T" ? 4 : 9);
                _InbPosition.kabp_vk_akt             = Convert.ToDecimal(_Detail["SellingPriceTI"]);
                _InbPosition.kabp_vkakt_hauswaer     = _InbPosition.kabp_vk_akt;
                _InbPosition.kabp_vk_soll            = !string.IsNullOrEmpty(_Detail["OriginalPrice"]) ? Convert.ToDecimal(_Detail["OriginalPrice"]) : (decimal?)null;
                // This reads kabp_vk_soll set just above, so this line and the discount line must
                // stay after it; a missing original price gives 0 here.
                _InbPosition.kabp_vksoll_hauswaer    = _InbPosition.kabp_vk_soll ?? 0;
                _InbPosition.kabp_rabatt_betrag      = _ErmittleRabattbetrag();
                _InbPosition.kabp_warengrp           = _Detail["MdseNumber"];
                _InbPosition.kabp_mwst_betrag        = _ErmittleMwstBetrag();
                _InbPosition.kabp_editdat            = Convert.ToDateTime(_Header["TransactionDate"]);
                // Must follow the kabp_editdat assignment, because the key is built from that
                // date.
                _InbPosition.kabp_key_kast           = _ErstelleKeyKast();
                _InbPosition.kabp_set                = false;
                _InbPosition.kabp_fehler             = 0;
                _InbPosition.Aktion                  = _ErmittleAktion();
                _InbPosition.ReduBetragBrutto        = _ErmittleReduzierungsBetrag();


                // Reached only if every assignment above succeeded.
                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFertigGewandelt;
                }
            catch (Exception ex)
                {
                _Fehler.Add(ex.ToString());
                _Imda.WandelStatus = (byte)ImdaWandelstatus.ImWandelstatusFehlerDatenNichtNutzbar;
                }
            }

        /// <summary>
        /// Tax is the gross minus the net selling price, e.g. 11.90 - 10.00 = 1.90; an empty price
        /// counts as 0.
        /// </summary>
        private decimal _ErmittleMwstBetrag()
            {
            Decimal tiWert = string.IsNullOrEmpty(_Detail["SellingPriceTI"]) ? 0 : Convert.ToDecimal(_Detail["SellingPriceTI"]);
            Decimal ti_Te = string.IsNullOrEmpty(_Detail["SellingPriceTE"]) ? 0 : Convert.ToDecimal(_Detail["SellingPriceTE"]);
            var mwstBetrag = tiWert - ti_Te;

            return mwstBetrag;
            }


        /// <summary>
        /// Original minus current price, e.g. 20.00 - 15.00 = 5.00, or 0 when no original price was
        /// given; both prices must already be set on _InbPosition.
        /// </summary>
        private decimal _ErmittleRabattbetrag()
            {
            return _InbPosition.kabp_vk_soll != null ? (_InbPosition.kabp_vk_soll - _InbPosition.kabp_vk_akt) ?? 0 : 0;
            }


        /// <summary>
        /// Concatenates the unpadded day, the two-digit month and the year: day 5 and month 3 give
        /// "503" followed by the year digits, day 25 gives "2503" followed by them, so the key has
        /// seven or eight digits.
        /// </summary>
        private int _ErstelleKeyKast()
            {
            string kastStr;

            kastStr =   _InbPosition.kabp_editdat.Day.ToString(CultureInfo.InvariantCulture) + 
                        _InbPosition.kabp_editdat.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') +
                        _InbPosition.kabp_editdat.Year.ToString(CultureInfo.InvariantCulture);

            return Convert.ToInt32(kastStr);
            }


        /// <summary>
        /// A missing or empty tax key gives null, while a non-numeric value or one outside the
        /// Int16 range throws, and _WandleDetail catches that.
        /// </summary>
        private short? _ErmittleMwstKz()
            {
            if (string.IsNullOrEmpty(_Detail["TaxXID"]))
                {
                return null;
                }

            short mwstKz;
            if (!Int16.TryParse(_Detail["TaxXID"], out mwstKz))
                {
                throw new Exception("Fehler beim Wandeln des Mwst-Kennzeichen: " + _Detail["TaxXID"]);
                }

            return mwstKz;
            }

        /// <summary>
        /// Keeps only the last space-separated word of the trimmed text, e.g. "Price Match 07"
        /// gives "07"; with no space, LastIndexOf returns -1 and the whole text is kept.
        /// </summary>
        private string _ErmittleReduzierungsgrund()
            {
            if (string.IsNullOrEmpty(_Detail["ReasonXID"]))
                {
                return null;
                }

            var grund = _Detail["ReasonXID"].Trim();
            var lastSpace = grund.LastIndexOf(' ');
            var redgru = grund.Substring(lastSpace + 1).Trim();
            return redgru;
            }


        /// <summary>
        /// Unlike most detail keys this column is optional, and its absence yields an empty string
        /// instead of an exception.
        /// </summary>
        private string _ErmittleAktion()
            {
            if (!_Detail.ContainsKey("PromotionReasonXID"))
                {
                return string.Empty;
                }
            
            return _Detail["PromotionReasonXID"];
            }


        /// <summary>
        /// Optional column: a missing one gives 0.00, but one that is present and empty makes
        /// Convert.ToDecimal throw.
        /// </summary>
        private decimal _ErmittleReduzierungsBetrag()
            {
            if (!_Detail.ContainsKey("ReductionTI"))
                {
                return 0.00m;
                }

            return Convert.ToDecimal(_Detail["ReductionTI"]);
            }
        #endregion
        }
    }
