/*
 * Runs a stored procedure through _Abfrage and maps each returned row to a TDaten with the
 * abstract _ErzeugeDatenObjektAus, collecting the rows in _Liste. _ErzeugeRueckgabewert then
 * passes that list to the abstract overload, so a subclass only maps a row and shapes the result.
 * _Liste is only filled by _FuehreAus and is null before the first run.
 */
using System.Collections.Generic;
using System.Data;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Ausfuehrer einer gespeicherten Prozedur, die Zeilen liefert: jede wird ein TDaten, die Liste das Ergebnis.</summary>
    public abstract class SpAusfuehrerMitErgebnisBasis<TDaten, TParameter, TErgebnis> : SpAusfuehrerBasis<TParameter, TErgebnis>
    {
        private IList<TDaten> _Liste;

        protected SpAusfuehrerMitErgebnisBasis()
        {
        }

        protected SpAusfuehrerMitErgebnisBasis(IAbfragenAusfuehrer abfragenAusfuehrer) : base(abfragenAusfuehrer)
        {
        }

        protected override void _FuehreAus(IDictionary<string, object> parameter)
        {
            // A new list on each run keeps rows of an earlier call out of the result. When no rows
            // come back, the result gets an empty list, not null.
            _Liste = new List<TDaten>();
            _Abfrage.LiesDaten(_ServerParameter, _SpAufruf, parameter, CommandType.StoredProcedure, reader =>
            {
                while (reader.Read())
                {
                    _Liste.Add(_ErzeugeDatenObjektAus(reader));
                }
            });
        }

        protected override TErgebnis _ErzeugeRueckgabewert()
        {
            return _ErzeugeRueckgabewert(_Liste);
        }

        protected abstract TErgebnis _ErzeugeRueckgabewert(IList<TDaten> liste);

        protected abstract TDaten _ErzeugeDatenObjektAus(IDataRecord datensatz);
    }
}
