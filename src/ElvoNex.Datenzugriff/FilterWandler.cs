/*
 * Turns a tree of filter criteria into SQL condition text. Wandle clears Statement and Parameter,
 * appends each criterion followed by its own connector, and at the end cuts off the trailing
 * connector. A criterion with a FilterListe recurses, and its nested text is wrapped in
 * parentheses. Parameter names are @f plus the number of entries so far, counted across nested
 * lists, so they stay unique within one Wandle call. The protected virtual steps let a subclass
 * write values differently, as FilterWandlerOhneParameter does with literals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Wandelt Filterkriterien in eine SQL-Bedingung mit @-Parametern. Jedes Kriterium wird mit dem folgenden
    /// ueber seinen Filtertyp verknuepft (Oder: OR, sonst AND); eine FilterListe wird geklammert.
    /// </summary>
    public class FilterWandler
    {
        private const string _Und = " AND ";
        private const string _Oder = " OR ";

        public FilterWandler()
        {
            _SetzeStatusZurueck();
        }

        public string Statement { get; protected set; }

        public Dictionary<string, object> Parameter { get; private set; }

        public string Wandle(IEnumerable<Filterkriterium> filter)
        {
            _SetzeStatusZurueck();
            _HaengeFilterAn(filter);
            return Statement;
        }

        protected virtual void _SetzeStatusZurueck()
        {
            Statement = string.Empty;
            Parameter = new Dictionary<string, object>();
        }

        protected void _HaengeFilterAn(IEnumerable<Filterkriterium> filter)
        {
            foreach (var wert in filter ?? Enumerable.Empty<Filterkriterium>())
            {
                _ErweitereFilterUm(wert);
            }
            _EntferneAbschliessendesAndOderOr();
        }

        /// <summary>Haengt ein Kriterium (oder seine geklammerte FilterListe) mit seiner Verknuepfung an.</summary>
        protected void _ErweitereFilterUm(Filterkriterium wert)
        {
            var verknuepfung = _Filtertyp(wert);
            // A criterion with neither a nested list nor a field name adds nothing, not even a
            // connector.
            if (wert.FilterListe != null && wert.FilterListe.Count > 0)
            {
                _HaengeFilterkriterienListeAn(wert, verknuepfung);
            }
            else if (!string.IsNullOrEmpty(wert.Tabellenfeld))
            {
                _HaengeFilterkriteriumAn(wert, verknuepfung);
            }
        }

        /// <summary>Die Verknuepfung des Kriteriums mit dem folgenden: " OR " fuer Oder, sonst " AND ".</summary>
        protected string _Filtertyp(Filterkriterium wert)
        {
            return wert.Filtertyp == Filtertyp.Oder ? _Oder : _Und;
        }

        protected virtual void _HaengeFilterkriterienListeAn(Filterkriterium wert, string verknuepfung)
        {
            Statement += "(";
            // The recursive call trims the nested list's own trailing connector before the closing
            // parenthesis is added.
            _HaengeFilterAn(wert.FilterListe);
            Statement += ")" + verknuepfung;
        }

        protected virtual void _HaengeFilterkriteriumAn(Filterkriterium wert, string verknuepfung)
        {
            // A missing operator counts as Gleich.
            var @operator = wert.Operator ?? Operator.Gleich;
            if (@operator == Operator.IstNull || @operator == Operator.IstNichtNull)
            {
                // Null checks take no value, so no parameter is created.
                Statement += wert.Tabellenfeld + " " + @operator + verknuepfung;
            }
            else if (@operator == Operator.SelectIn || @operator == Operator.SelectNotIn)
            {
                Statement += wert.Tabellenfeld + " " + @operator + " " + _SetzeKlammer(wert, "(") + _ErzeugeListe(wert.Wert) + _SetzeKlammer(wert, ")") + verknuepfung;
            }
            else
            {
                Statement += wert.Tabellenfeld + " " + @operator + " " + _ErzeugeParameter(wert) + verknuepfung;
            }
        }

        protected virtual string _SetzeKlammer(Filterkriterium wert, string klammer)
        {
            return klammer;
        }

        protected virtual string _ErzeugeParameter(Filterkriterium wert)
        {
            return _ErzeugeParameterFuer(wert.Wert);
        }

        protected virtual void _EntferneAbschliessendesAndOderOr()
        {
            foreach (var ende in new[] { _Und, _Oder })
            {
                if (Statement.EndsWith(ende))
                {
                    Statement = Statement.Substring(0, Statement.Length - ende.Length);
                }
            }
        }

        private string _ErzeugeListe(object wert)
        {
            if (wert is IEnumerable liste && !(wert is string))
            {
                var namen = liste.Cast<object>().Select(_ErzeugeParameterFuer).ToList();
                // Each element becomes its own parameter: [3, 5] after two earlier parameters
                // gives "@f2, @f3". An empty collection gives NULL, so the list reads (NULL).
                return namen.Count == 0 ? "NULL" : string.Join(", ", namen);
            }
            // A string or a single value goes into the text as it is, without a parameter.
            return System.Convert.ToString(wert);
        }

        protected virtual string _ErzeugeParameterFuer(object wert)
        {
            var name = "@f" + Parameter.Count;
            Parameter.Add(name, wert);
            return name;
        }
    }
}
