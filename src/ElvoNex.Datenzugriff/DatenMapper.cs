/*
 * Generic table access driven by reflection: the constructor derives the table name, the column
 * properties, the key and the Mandant property from T, and every operation builds SQL from them
 * and runs it through one IDbZugriff. Reads go from HoleAlleFuerFilter to _HoleAlleFuerFilter.
 * There a FilterWandler turns the criteria into a condition with parameters, these are merged with
 * @Mandant and put into the select that subclasses define in _DefiniereGenerierteSqlStatements,
 * and each row becomes a T. Speichere chooses insert, key-based update or delete from the
 * IAbbildung status. Each public call first stores its ServerParameter in the instance, and
 * _ErstelleParameterliste reads it later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using GlobaleDefinitionen;
using Npgsql;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// ADO.NET-Mapper einer Tabelle, die wie ihre Abbildung T heisst (Klasse Rvwp: Tabelle dbo.rvwp).
    /// Die Spalten sind die Eigenschaften von T, die mit dem Tabellennamen beginnen (rvwp_key_rvwp);
    /// der Schluessel ist {tabelle}_key_{tabelle}. Filterkriterien werden zu einer WHERE-Bedingung mit Parametern,
    /// die an die Stelle von &lt;&lt;PlatzhalterWhere&gt;&gt; im Select tritt.
    /// </summary>
    public class DatenMapper<T> : IDatenMapper<T> where T : class, new()
    {
        /// <summary>
        /// Replaced by " AND (condition)" or by nothing, so a select that contains it must already
        /// have a WHERE in front of it.
        /// </summary>
        protected const string PlatzhalterWhere = "<<PlatzhalterWhere>>";

        protected IDbZugriff _DbZugriff;
        /// <summary>
        /// Holds the ServerParameter of the latest public call, whose Mandant
        /// _ErstelleParameterliste reads.
        /// </summary>
        protected ServerParameter _ServerParameter;
        /// <summary>
        /// Backing field of _SqlSelectAlle; null means the statements are not defined yet.
        /// </summary>
        private string _SqlSelectAlleDefiniert;
        protected readonly string _Tabelle;
        /// <summary>
        /// Only properties that can be read and written and whose name starts with the table name
        /// and an underscore, ignoring case. For diku, diku_menge counts but Status does not.
        /// Inserts, updates and the text search use exactly this list.
        /// </summary>
        private readonly List<PropertyInfo> _Spalten;
        /// <summary>
        /// Null when T has no {table}_key_{table} property; then the key check does nothing, and
        /// deletes and key-based updates throw.
        /// </summary>
        private readonly PropertyInfo _Schluessel;
        /// <summary>
        /// Null when T has no {table}_mandant property; deletes and key-based updates then match on
        /// the key alone.
        /// </summary>
        private readonly PropertyInfo _Mandant;

        public DatenMapper() : this(null)
        {
        }

        public DatenMapper(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
            _Tabelle = typeof(T).Name.ToLowerInvariant();
            _Spalten = typeof(T).GetProperties()
                .Where(x => x.CanRead && x.CanWrite && x.Name.StartsWith(_Tabelle + "_", StringComparison.OrdinalIgnoreCase))
                .ToList();
            _Schluessel = _Spalten.FirstOrDefault(x => x.Name.Equals(_Tabelle + "_key_" + _Tabelle, StringComparison.OrdinalIgnoreCase));
            _Mandant = _Spalten.FirstOrDefault(x => x.Name.Equals(_Tabelle + "_mandant", StringComparison.OrdinalIgnoreCase));
            AktuelleFehlermeldungen = new FehlerObjekt();
        }

        public FehlerObjekt AktuelleFehlermeldungen { get; set; }

        /// <summary>Das Select des Mappers; vor seiner ersten Verwendung definiert _DefiniereGenerierteSqlStatements die Statements.</summary>
        protected string _SqlSelectAlle
        {
            get
            {
                // The first read runs the virtual _DefiniereGenerierteSqlStatements, which assigns
                // the select through the setter below.
                if (_SqlSelectAlleDefiniert == null)
                {
                    _DefiniereGenerierteSqlStatements();
                }
                return _SqlSelectAlleDefiniert;
            }
            set { _SqlSelectAlleDefiniert = value; }
        }

        protected IDbZugriff DbZugriff
        {
            // Created once from DatenzugriffFabrik and kept, so all later commands of this mapper
            // share it.
            get { return _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff()); }
        }

        public void InitialisiereMapper(IDbZugriff dbZugriff)
        {
            // Swaps the access object, for example for one with an open transaction, on whose
            // connection every later command then runs.
            _DbZugriff = dbZugriff;
        }

        public virtual ObservableCollection<T> HoleAlle(ServerParameter serverParameter)
        {
            // An empty criteria list gives an empty condition, so the placeholder is removed and
            // every row the select allows is read.
            return HoleAlleFuerFilter(serverParameter, new List<Filterkriterium>());
        }

        public virtual ObservableCollection<T> HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            _ServerParameter = serverParameter;
            _Initialisiere();
            return _HoleAlleFuerFilter(serverParameter, filterkriterien, _SqlSelectAlle);
        }

        public virtual ObservableCollection<T> HoleKurzliste(ServerParameter serverParameter)
        {
            return HoleAlle(serverParameter);
        }

        public virtual ObservableCollection<T> HoleSuchergebnis(ServerParameter serverParameter, string suchText, int maximaleAnzahlTreffer)
        {
            // Builds one criterion whose FilterListe holds an Oder/Like entry for each string
            // column, with the pattern %text%. For example, suchText "abc" gives "%abc%", and any
            // % or _ inside suchText acts as a LIKE wildcard.
            var suche = new Filterkriterium { FilterListe = _Spalten.Where(x => x.PropertyType == typeof(string))
                .Select(x => new Filterkriterium { Filtertyp = Filtertyp.Oder, Operator = Operator.Like, Tabellenfeld = x.Name, Wert = "%" + suchText + "%" })
                .ToList() };
            // The limit is applied in memory after all matches are read. With 500 hits and
            // maximaleAnzahlTreffer 20, 500 rows are loaded and 20 are returned; zero or less
            // returns none.
            return new ObservableCollection<T>(HoleAlleFuerFilter(serverParameter, new List<Filterkriterium> { suche }).Take(maximaleAnzahlTreffer));
        }

        public virtual FehlerObjekt Speichere(ServerParameter serverParameter, T element)
        {
            _ServerParameter = serverParameter;
            // An element that does not implement IAbbildung counts as new and is always inserted.
            var status = element is IAbbildung abbildung ? abbildung.Status : ElementStatus.Neu;
            if (status == ElementStatus.Unveraendert)
            {
                return new FehlerObjekt();
            }
            // Runs for every status that gets past the check above, Geloescht included. It throws
            // ArgumentException while the key still holds its zero value.
            _PruefeSchluesselFelder(element);
            switch (status)
            {
                case ElementStatus.Neu:
                    _FuegeEin(element);
                    break;
                case ElementStatus.Geaendert:
                    // Limited to the key and, if present, the Mandant. When no row matches,
                    // nothing is inserted and no error is reported.
                    _Aktualisiere(element, _SchluesselFilter(element));
                    break;
                case ElementStatus.Geloescht:
                    return Loesche(serverParameter, element);
            }
            // Nothing here adds to the returned object; database failures surface as exceptions
            // from DbZugriff.
            return new FehlerObjekt();
        }

        public virtual FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<T> liste)
        {
            var fehler = new FehlerObjekt();
            // A null list counts as empty. An exception stops the loop after earlier elements were
            // already written, unless the caller runs inside a transaction.
            foreach (var element in liste ?? new List<T>())
            {
                fehler.AddRange(Speichere(serverParameter, element));
            }
            return fehler;
        }

        public virtual FehlerObjekt SpeichereOderAktualisiere(ServerParameter serverParameter, T element, IList<Filterkriterium> filterkriterien)
        {
            _ServerParameter = serverParameter;
            // Updates first and inserts only when no row was affected; there is no status or key
            // check here. An empty criteria list gives an UPDATE without WHERE, which changes
            // every row.
            if (_Aktualisiere(element, filterkriterien) == 0)
            {
                _FuegeEin(element);
            }
            return new FehlerObjekt();
        }

        public virtual FehlerObjekt Loesche(ServerParameter serverParameter, T element)
        {
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterListeFuerLoeschung(element);
            // Each parameter name without its @ is the column name, so for diku this gives DELETE
            // FROM dbo.diku WHERE diku_key_diku = @diku_key_diku AND diku_mandant = @diku_mandant.
            DbZugriff.FuehreBefehlAus("DELETE FROM dbo." + _Tabelle + " WHERE " + string.Join(" AND ", parameter.Select(x => x.ParameterName.TrimStart('@') + " = " + x.ParameterName)),
                parameter.ToDictionary(x => x.ParameterName, x => x.Value));
            return new FehlerObjekt();
        }

        public virtual FehlerObjekt LoescheFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            _ServerParameter = serverParameter;
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            // An empty criteria list gives a DELETE without WHERE, which removes every row. The
            // Mandant is only restricted if the criteria include it.
            DbZugriff.FuehreBefehlAus("DELETE FROM dbo." + _Tabelle + _Where(bedingung), wandler.Parameter);
            return new FehlerObjekt();
        }

        protected virtual void _DefiniereGenerierteSqlStatements()
        {
            // The default select has no Mandant restriction; WHERE 1 = 1 lets the placeholder
            // become a valid " AND (...)".
            _SqlSelectAlle = "SELECT * FROM dbo." + _Tabelle + " WHERE 1 = 1 " + PlatzhalterWhere;
        }

        protected virtual void _Initialisiere()
        {
            if (_SqlSelectAlle == null)
            {
                _DefiniereGenerierteSqlStatements();
            }
        }

        protected virtual Dictionary<string, object> _ErstelleParameterliste()
        {
            // @Mandant is always supplied, whether or not the select uses it; it is 0 when no
            // ServerParameter was stored.
            return new Dictionary<string, object> { { "@Mandant", _ServerParameter == null ? (short)0 : _ServerParameter.Mandant } };
        }

        protected ObservableCollection<T> _HoleAlleFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien, string sql)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            var parameter = _ErstelleParameterliste();
            foreach (var eintrag in wandler.Parameter)
            {
                // A filter parameter overwrites a base entry of the same name.
                parameter[eintrag.Key] = eintrag.Value;
            }
            // With the placeholder, the condition lands where the select put it, for example
            // before DikuMapper's ORDER BY. Without it, " WHERE condition" is appended at the end,
            // which only fits a select that has no WHERE or trailing clause.
            sql = sql.Contains(PlatzhalterWhere)
                ? sql.Replace(PlatzhalterWhere, bedingung.Length == 0 ? string.Empty : " AND (" + bedingung + ")")
                : sql + (bedingung.Length == 0 ? string.Empty : " WHERE " + bedingung);
            var ergebnisliste = new ObservableCollection<T>();
            // The callback fills ergebnisliste while the reader is open; DbZugriff disposes the
            // reader afterwards.
            DbZugriff.LiesDaten(sql, parameter, reader => _LiesDatenInListeAus(reader, ergebnisliste));
            return ergebnisliste;
        }

        protected virtual void _LiesDatenInListeAus(IDataReader reader, IList<T> ergebnisliste)
        {
            while (reader.Read())
            {
                ergebnisliste.Add(ErzeugeUndAktualisiereDatenObjektAus(reader));
            }
        }

        public T ErzeugeUndAktualisiereDatenObjektAus(IDataReader reader)
        {
            var element = ErzeugeDatenObjektAus(reader);
            if (element is IAbbildung abbildung)
            {
                // Set after all properties are filled, so Speichere skips a freshly read object
                // until its status changes.
                abbildung.Status = ElementStatus.Unveraendert;
            }
            return element;
        }

        /// <summary>Eine Abbildung aus einem Datensatz: jede Spalte in die gleichnamige Eigenschaft.</summary>
        public virtual T ErzeugeDatenObjektAus(IDataRecord datensatz)
        {
            var element = new T();
            for (int i = 0; i < datensatz.FieldCount; i++)
            {
                // Searches all public instance properties, not only _Spalten, ignoring case.
                // Columns without a writable match are skipped, and NULL leaves the property at
                // its default. Two properties that differ only in case make GetProperty throw
                // AmbiguousMatchException.
                var eigenschaft = typeof(T).GetProperty(datensatz.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (eigenschaft != null && eigenschaft.CanWrite && !datensatz.IsDBNull(i))
                {
                    eigenschaft.SetValue(element, _Wandle(datensatz.GetValue(i), eigenschaft.PropertyType));
                }
            }
            return element;
        }

        /// <summary>Der Wert der Spalte als TWert; fehlt die Spalte oder ist sie NULL, der Standardwert.</summary>
        protected TWert _ErmittleWert<TWert>(IDataRecord datensatz, string spalte)
        {
            for (int i = 0; i < datensatz.FieldCount; i++)
            {
                if (string.Equals(datensatz.GetName(i), spalte, StringComparison.OrdinalIgnoreCase))
                {
                    return datensatz.IsDBNull(i) ? default(TWert) : (TWert)_Wandle(datensatz.GetValue(i), typeof(TWert));
                }
            }
            return default(TWert);
        }

        /// <summary>Eine Abbildung wird nur mit ihrem Schluessel gespeichert.</summary>
        protected virtual void _PruefeSchluesselFelder(T element)
        {
            // The zero value comes from _Wandle: 0 for an int key, (short)0 for a short key. A
            // null nullable key does not equal the boxed 0 and passes.
            if (_Schluessel != null && Equals(_Schluessel.GetValue(element), _Wandle(0, _Schluessel.PropertyType)))
            {
                throw new ArgumentException("Der Schluessel " + _Schluessel.Name + " ist nicht gesetzt.");
            }
        }

        protected virtual IDataParameter[] _ErstelleParameterListeFuerSpeicherung(T element)
        {
            // One parameter per column, named @ plus the property name (for example @diku_menge);
            // null becomes DBNull and is written as NULL.
            return _Spalten.Select(x => (IDataParameter)new NpgsqlParameter("@" + x.Name, x.GetValue(element) ?? DBNull.Value)).ToArray();
        }

        protected virtual IDataParameter[] _ErstelleParameterListeFuerLoeschung(T element)
        {
            if (_Schluessel == null)
            {
                throw new InvalidOperationException("Die Tabelle " + _Tabelle + " hat keine Spalte " + _Tabelle + "_key_" + _Tabelle + ".");
            }
            return new[] { _Schluessel, _Mandant }.Where(x => x != null)
                .Select(x => (IDataParameter)new NpgsqlParameter("@" + x.Name, x.GetValue(element))).ToArray();
        }

        protected void _PruefeServerParameter(ServerParameter serverParameter)
        {
            if (serverParameter == null)
            {
                throw new ArgumentNullException("serverParameter");
            }
        }

        private void _FuegeEin(T element)
        {
            var parameter = _ErstelleParameterListeFuerSpeicherung(element);
            // The column list and the value list come from the same array, so their order matches.
            DbZugriff.FuehreBefehlAus(
                "INSERT INTO dbo." + _Tabelle + " (" + string.Join(", ", parameter.Select(x => x.ParameterName.TrimStart('@'))) + ") VALUES (" + string.Join(", ", parameter.Select(x => x.ParameterName)) + ")",
                parameter.ToDictionary(x => x.ParameterName, x => x.Value));
        }

        private int _Aktualisiere(T element, IList<Filterkriterium> filterkriterien)
        {
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            var parameter = wandler.Parameter;
            var spalten = _ErstelleParameterListeFuerSpeicherung(element);
            foreach (var spalte in spalten)
            {
                // On a name clash the column value replaces the filter's.
                parameter[spalte.ParameterName] = spalte.Value;
            }
            // SET covers every column, the key included; the affected row count lets
            // SpeichereOderAktualisiere decide whether to insert.
            return DbZugriff.FuehreBefehlAus(
                "UPDATE dbo." + _Tabelle + " SET " + string.Join(", ", spalten.Select(x => x.ParameterName.TrimStart('@') + " = " + x.ParameterName)) + _Where(bedingung),
                parameter);
        }

        /// <summary>Ein Datensatz ist durch seinen Schluessel bestimmt, in Tabellen mit Mandant durch Mandant und Schluessel.</summary>
        private List<Filterkriterium> _SchluesselFilter(T element)
        {
            return _ErstelleParameterListeFuerLoeschung(element)
                .Select(x => Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, x.ParameterName.TrimStart('@'), x.Value))
                .ToList();
        }

        private static object _Wandle(object wert, Type typ)
        {
            // A nullable target converts to its underlying type, and an enum is built from the
            // integral value, so 2 becomes the member with value 2. Anything else goes through
            // Convert.ChangeType with invariant culture, which throws when the value does not fit.
            var zielTyp = Nullable.GetUnderlyingType(typ) ?? typ;
            return zielTyp.IsEnum ? Enum.ToObject(zielTyp, wert) : Convert.ChangeType(wert, zielTyp, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string _Where(string bedingung)
        {
            return bedingung.Length == 0 ? string.Empty : " WHERE " + bedingung;
        }
    }
}
