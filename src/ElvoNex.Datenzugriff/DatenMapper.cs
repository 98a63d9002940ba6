using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using GlobaleDefinitionen;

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
        protected const string PlatzhalterWhere = "<<PlatzhalterWhere>>";

        protected IDbZugriff _DbZugriff;
        protected ServerParameter _ServerParameter;
        protected string _SqlSelectAlle;
        protected readonly string _Tabelle;
        private readonly List<PropertyInfo> _Spalten;
        private readonly PropertyInfo _Schluessel;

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
            AktuelleFehlermeldungen = new FehlerObjekt();
        }

        public FehlerObjekt AktuelleFehlermeldungen { get; set; }

        protected IDbZugriff DbZugriff
        {
            get { return _DbZugriff ?? (_DbZugriff = DatenzugriffFabrik.ErzeugeDbZugriff()); }
        }

        public void InitialisiereMapper(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public virtual ObservableCollection<T> HoleAlle(ServerParameter serverParameter)
        {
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
            var suche = new Filterkriterium { FilterListe = _Spalten.Where(x => x.PropertyType == typeof(string))
                .Select(x => new Filterkriterium { Filtertyp = Filtertyp.Oder, Operator = Operator.Like, Tabellenfeld = x.Name, Wert = "%" + suchText + "%" })
                .ToList() };
            return new ObservableCollection<T>(HoleAlleFuerFilter(serverParameter, new List<Filterkriterium> { suche }).Take(maximaleAnzahlTreffer));
        }

        public virtual FehlerObjekt Speichere(ServerParameter serverParameter, T element)
        {
            _ServerParameter = serverParameter;
            switch (element is IAbbildung abbildung ? abbildung.Status : ElementStatus.Neu)
            {
                case ElementStatus.Neu:
                    _FuegeEin(element);
                    break;
                case ElementStatus.Geaendert:
                    _Aktualisiere(element, _SchluesselFilter(element));
                    break;
                case ElementStatus.Geloescht:
                    return Loesche(serverParameter, element);
            }
            return new FehlerObjekt();
        }

        public virtual FehlerObjekt SpeichereListe(ServerParameter serverParameter, IList<T> liste)
        {
            var fehler = new FehlerObjekt();
            foreach (var element in liste ?? new List<T>())
            {
                fehler.AddRange(Speichere(serverParameter, element));
            }
            return fehler;
        }

        public virtual FehlerObjekt SpeichereOderAktualisiere(ServerParameter serverParameter, T element, IList<Filterkriterium> filterkriterien)
        {
            _ServerParameter = serverParameter;
            if (_Aktualisiere(element, filterkriterien) == 0)
            {
                _FuegeEin(element);
            }
            return new FehlerObjekt();
        }

        public virtual FehlerObjekt Loesche(ServerParameter serverParameter, T element)
        {
            return LoescheFuerFilter(serverParameter, _SchluesselFilter(element));
        }

        public virtual FehlerObjekt LoescheFuerFilter(ServerParameter serverParameter, IList<Filterkriterium> filterkriterien)
        {
            _ServerParameter = serverParameter;
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            DbZugriff.FuehreBefehlAus("DELETE FROM dbo." + _Tabelle + _Where(bedingung), wandler.Parameter);
            return new FehlerObjekt();
        }

        protected virtual void _DefiniereGenerierteSqlStatements()
        {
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
                parameter[eintrag.Key] = eintrag.Value;
            }
            sql = sql.Contains(PlatzhalterWhere)
                ? sql.Replace(PlatzhalterWhere, bedingung.Length == 0 ? string.Empty : " AND (" + bedingung + ")")
                : sql + (bedingung.Length == 0 ? string.Empty : " WHERE " + bedingung);
            var ergebnisliste = new ObservableCollection<T>();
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
            var element = new T();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var eigenschaft = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (eigenschaft != null && eigenschaft.CanWrite && !reader.IsDBNull(i))
                {
                    var zielTyp = Nullable.GetUnderlyingType(eigenschaft.PropertyType) ?? eigenschaft.PropertyType;
                    var wert = reader.GetValue(i);
                    eigenschaft.SetValue(element, zielTyp.IsEnum ? Enum.ToObject(zielTyp, wert) : Convert.ChangeType(wert, zielTyp));
                }
            }
            if (element is IAbbildung abbildung)
            {
                abbildung.Status = ElementStatus.Unveraendert;
            }
            return element;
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
            var spalten = _Spalten.Select(x => x.Name).ToList();
            DbZugriff.FuehreBefehlAus(
                "INSERT INTO dbo." + _Tabelle + " (" + string.Join(", ", spalten) + ") VALUES (" + string.Join(", ", spalten.Select(x => "@" + x)) + ")",
                _Spalten.ToDictionary(x => "@" + x.Name, x => x.GetValue(element)));
        }

        private int _Aktualisiere(T element, IList<Filterkriterium> filterkriterien)
        {
            var wandler = new FilterWandler();
            var bedingung = wandler.Wandle(filterkriterien);
            var parameter = wandler.Parameter;
            foreach (var spalte in _Spalten)
            {
                parameter["@" + spalte.Name] = spalte.GetValue(element);
            }
            return DbZugriff.FuehreBefehlAus(
                "UPDATE dbo." + _Tabelle + " SET " + string.Join(", ", _Spalten.Select(x => x.Name + " = @" + x.Name)) + _Where(bedingung),
                parameter);
        }

        private List<Filterkriterium> _SchluesselFilter(T element)
        {
            if (_Schluessel == null)
            {
                throw new InvalidOperationException("Die Tabelle " + _Tabelle + " hat keine Spalte " + _Tabelle + "_key_" + _Tabelle + ".");
            }
            return Filterkriterium.FilterkriterienFuer(Filtertyp.Und, Operator.Gleich, _Schluessel.Name, _Schluessel.GetValue(element));
        }

        private static string _Where(string bedingung)
        {
            return bedingung.Length == 0 ? string.Empty : " WHERE " + bedingung;
        }
    }
}
