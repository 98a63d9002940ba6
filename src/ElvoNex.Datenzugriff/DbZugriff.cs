/*
 * Every command goes through _Fuehre, which rewrites the SQL, binds the parameters and runs it
 * either on the transaction's connection or on a connection opened only for that command.
 * _Verbindung and _Transaktion are shared state. TransaktionStartet sets them, _Fuehre reuses
 * them, and _SchliesseTransaktion clears them. The required order is TransaktionStartet, then the
 * commands, then TransaktionBeendet or TransaktionAbbrechen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// IDbZugriff auf PostgreSQL. Ausserhalb einer Transaktion oeffnet jeder Befehl seine eigene Verbindung;
    /// zwischen TransaktionStartet und TransaktionBeendet/-Abbrechen laufen alle auf einer.
    /// T-SQL wird angepasst: WITH (NOLOCK) faellt weg, DATEADD(Teil, n, x) wird x + n * INTERVAL '1 Teil'; ein damit verglichener
    /// Parameter wird wie unter SQL Server in ein Datum gewandelt (Text nach dem DateStyle der Verbindung).
    /// </summary>
    public class DbZugriff : IDbZugriff
    {
        /// <summary>
        /// Removes the hint with its leading whitespace in any case, so "dbo.diku WITH (NOLOCK)
        /// WHERE" becomes "dbo.diku WHERE".
        /// </summary>
        private static readonly Regex _TabellenHinweis = new Regex(@"\s+WITH\s*\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Groups: 1 is the part, 2 the amount, 3 the date expression, 4 an optional comparison
        /// operator and 5 an optional parameter after it. The arguments may not contain
        /// parentheses, so nested calls stay unchanged.
        /// </summary>
        private static readonly Regex _DatumsAddition = new Regex(@"DATEADD\(\s*(\w+)\s*,\s*([^,()]+?)\s*,\s*([^()]+?)\s*\)(?:(\s*(?:[<>]=?|<>|!=|=)\s*)(@\w+)?)?",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private readonly string _Verbindungstext;
        private NpgsqlConnection _Verbindung;
        private NpgsqlTransaction _Transaktion;

        public DbZugriff() : this(DatenzugriffFabrik.Verbindungstext)
        {
        }

        public DbZugriff(string verbindungstext)
        {
            _Verbindungstext = verbindungstext;
        }

        public bool IstInTransaktion
        {
            get { return _Transaktion != null; }
        }

        public void TransaktionStartet()
        {
            if (IstInTransaktion)
            {
                throw new InvalidOperationException("Es laeuft bereits eine Transaktion.");
            }
            _Verbindung = _OeffneVerbindung();
            _Transaktion = _Verbindung.BeginTransaction();
        }

        /// <summary>
        /// Requires a started transaction; unlike TransaktionAbbrechen, there is no check.
        /// </summary>
        public void TransaktionBeendet()
        {
            // If Commit throws, the fields stay set.
            _Transaktion.Commit();
            _SchliesseTransaktion();
        }

        public void TransaktionAbbrechen()
        {
            // Does nothing without a transaction, so callers such as DbSession can call it after
            // any failure.
            if (IstInTransaktion)
            {
                _Transaktion.Rollback();
                _SchliesseTransaktion();
            }
        }

        public int FuehreBefehlAus(string sql, IDictionary<string, object> parameter)
        {
            return _Fuehre(sql, parameter, befehl => befehl.ExecuteNonQuery());
        }

        public object HoleSkalar(string sql, IDictionary<string, object> parameter)
        {
            return _Fuehre(sql, parameter, befehl =>
            {
                var wert = befehl.ExecuteScalar();
                // DBNull becomes null; no row also gives null, which callers test for.
                return wert == DBNull.Value ? null : wert;
            });
        }

        public void LiesDaten(string sql, IDictionary<string, object> parameter, Action<IDataReader> leser)
        {
            _Fuehre(sql, parameter, befehl =>
            {
                // The reader is disposed after the callback, so the callback must not keep it.
                using (var reader = befehl.ExecuteReader())
                {
                    leser(reader);
                }
                return 0;
            });
        }

        private T _Fuehre<T>(string sql, IDictionary<string, object> parameter, Func<NpgsqlCommand, T> ausfuehrung)
        {
            // Reuses the transaction's connection, otherwise opens one just for this command.
            var verbindung = _Verbindung ?? _OeffneVerbindung();
            try
            {
                // NOLOCK is stripped before DATEADD is rewritten; _Transaktion is null outside a
                // transaction.
                using (var befehl = new NpgsqlCommand(_DatumsAddition.Replace(_TabellenHinweis.Replace(sql, string.Empty), _WandleDatumsAddition), verbindung, _Transaktion))
                {
                    if (parameter != null)
                    {
                        foreach (var eintrag in parameter)
                        {
                            // "@Mandant" is bound as "Mandant". An enum is passed as its
                            // underlying integral value, and null becomes DBNull.
                            befehl.Parameters.AddWithValue(eintrag.Key.TrimStart('@'), eintrag.Value is Enum e ? Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())) : eintrag.Value ?? DBNull.Value);
                        }
                    }
                    return ausfuehrung(befehl);
                }
            }
            finally
            {
                // Only a connection opened for this command is disposed; the transaction's
                // connection stays open until _SchliesseTransaktion.
                if (verbindung != _Verbindung)
                {
                    verbindung.Dispose();
                }
            }
        }

        private static string _WandleDatumsAddition(Match dateAdd)
        {
            // For example, "DATEADD(day, -7, @Stichtag) >= @Von" becomes "(@Stichtag + (-7) *
            // INTERVAL '1 day') >= CAST(@Von AS timestamp)". Without a following parameter, no
            // CAST is added.
            var vergleich = dateAdd.Groups[5].Success ? "CAST(" + dateAdd.Groups[5].Value + " AS timestamp)" : string.Empty;
            return "(" + dateAdd.Groups[3].Value + " + (" + dateAdd.Groups[2].Value + ") * INTERVAL '1 " + dateAdd.Groups[1].Value + "')" + dateAdd.Groups[4].Value + vergleich;
        }

        private NpgsqlConnection _OeffneVerbindung()
        {
            var verbindung = new NpgsqlConnection(_Verbindungstext);
            verbindung.Open();
            return verbindung;
        }

        private void _SchliesseTransaktion()
        {
            // Clearing both fields makes IstInTransaktion false, so later commands open their own
            // connections again.
            _Transaktion.Dispose();
            _Verbindung.Dispose();
            _Transaktion = null;
            _Verbindung = null;
        }
    }
}
