/*
 * Runs a booking stored procedure and reads only the first column of its first row as an integer
 * error code. It then builds a TErgebnis whose Buchungsfehler is empty for code 0 and holds one
 * Datenbankfehler entry for any other code. _FuehreAus stores the code in _ErrorCode, and
 * _ErzeugeRueckgabewert reads it afterwards. _VerarbeiteFehler builds the same kind of result from
 * an exception message instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Ausfuehrer einer buchenden gespeicherten Prozedur, die einen Fehlercode zurueckgibt (0: gebucht). Ein anderer Code
    /// oder eine Ausnahme wird ein Fehler in Buchungsfehler.
    /// </summary>
    public abstract class SpAusfuehrerMitErgebnisErrorCode<TParameter, TErgebnis> : SpAusfuehrerBasis<TParameter, TErgebnis>
        where TParameter : IBuchungsparameter
        where TErgebnis : IBuchungsergebnis, new()
    {
        private int _ErrorCode;

        protected SpAusfuehrerMitErgebnisErrorCode()
        {
        }

        protected SpAusfuehrerMitErgebnisErrorCode(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        protected SpAusfuehrerMitErgebnisErrorCode(IAbfragenAusfuehrer abfragenAusfuehrer) : base(abfragenAusfuehrer)
        {
        }

        protected override void _FuehreAus(IDictionary<string, object> parameter)
        {
            // Reset before reading: no row, or a NULL in the first column, leaves 0, which counts
            // as booked.
            _ErrorCode = 0;
            _Abfrage.LiesDaten(_ServerParameter, _SpAufruf, parameter, CommandType.StoredProcedure, reader =>
            {
                if (reader.Read() && !reader.IsDBNull(0))
                {
                    // Convert.ToInt32 accepts any numeric column type. For example, a returned 3
                    // produces the message "<_SpAufruf> endete mit dem Fehlercode 3.".
                    _ErrorCode = Convert.ToInt32(reader.GetValue(0));
                }
            });
        }

        protected override TErgebnis _ErzeugeRueckgabewert()
        {
            var ergebnis = new TErgebnis { Buchungsfehler = new FehlerObjekt() };
            if (_ErrorCode != 0)
            {
                ergebnis.Buchungsfehler.Add(string.Format("{0} endete mit dem Fehlercode {1}.", _SpAufruf, _ErrorCode), null, FehlerNummer.Datenbankfehler);
            }
            return ergebnis;
        }

        protected override TErgebnis _VerarbeiteFehler(Exception exception)
        {
            var ergebnis = new TErgebnis { Buchungsfehler = new FehlerObjekt() };
            ergebnis.Buchungsfehler.Add(exception.Message, null, FehlerNummer.Datenbankfehler);
            return ergebnis;
        }
    }
}
