using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Eine Bedingung "Tabellenfeld Operator Wert"; mit FilterListe eine geklammerte Gruppe von Bedingungen.
    /// Filtertyp sagt, wie sie mit der folgenden verknuepft wird (Oder: OR, sonst AND).
    /// </summary>
    [DataContract]
    public class Filterkriterium
    {
        public Filterkriterium()
        {
            Operator = Operator.Gleich;
        }

        [DataMember] public Filtertyp Filtertyp { get; set; }
        [DataMember] public Operator Operator { get; set; }
        [DataMember] public string Tabellenfeld { get; set; }
        [DataMember] public object Wert { get; set; }
        [DataMember] public List<Filterkriterium> FilterListe { get; set; }

        public static Filterkriterium FilterkriteriumFuer(Filtertyp filtertyp, Operator @operator, string tabellenfeld, object wert = null)
        {
            return new Filterkriterium { Filtertyp = filtertyp, Operator = @operator, Tabellenfeld = tabellenfeld, Wert = wert };
        }

        public static List<Filterkriterium> FilterkriterienFuer(Filtertyp filtertypeId, Operator filteroperatorId, string propertyname, object value = null)
        {
            return new List<Filterkriterium> { FilterkriteriumFuer(filtertypeId, filteroperatorId, propertyname, value) };
        }

        /// <summary>Wie oben; das Tabellenfeld ist die Eigenschaft der Abbildung, die feld auswaehlt (s => s.shbi_key_agru).</summary>
        public static Filterkriterium FilterkriteriumFuer<T>(Filtertyp filtertyp, Operator @operator, Expression<Func<T, object>> feld, object wert = null)
        {
            var ausdruck = feld.Body is UnaryExpression umwandlung ? umwandlung.Operand : feld.Body;
            return FilterkriteriumFuer(filtertyp, @operator, ((MemberExpression)ausdruck).Member.Name, wert);
        }

        public static List<Filterkriterium> FilterkriterienFuer<T>(Filtertyp filtertyp, Operator @operator, Expression<Func<T, object>> feld, object wert = null)
        {
            return new List<Filterkriterium> { FilterkriteriumFuer(filtertyp, @operator, feld, wert) };
        }
    }
}
