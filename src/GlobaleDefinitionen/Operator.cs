/*
 * Wraps a SQL comparison-operator text so that filter criteria can use the named instances or
 * plain strings interchangeably. The constructor normalizes the text, and equality and hashing
 * look only at that normalized text. As a result, a string such as " like" compares equal to
 * Operator.Like even though it is a different instance. Implicit conversions in both directions
 * let string-based callers pass and receive operators. Only Sql is a data member.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Vergleich eines Filterkriteriums. Sein Text ist der SQL-Operator ("=", "LIKE", "IN", …);
    /// ein solcher Text wird auch direkt zugewiesen (Operator = "=").
    /// </summary>
    [DataContract]
    public sealed class Operator
    {
        public static readonly Operator Gleich = new Operator("=");
        public static readonly Operator Ungleich = new Operator("<>");
        public static readonly Operator GroesserAls = new Operator(">");
        public static readonly Operator GroesserGleich = new Operator(">=");
        public static readonly Operator KleinerAls = new Operator("<");
        public static readonly Operator KleinerGleich = new Operator("<=");
        public static readonly Operator Like = new Operator("LIKE");
        public static readonly Operator SelectIn = new Operator("IN");
        public static readonly Operator SelectNotIn = new Operator("NOT IN");
        public static readonly Operator IstNull = new Operator("IS NULL");
        public static readonly Operator IstNichtNull = new Operator("IS NOT NULL");

        public Operator(string sql)
        {
            // Null becomes "=", and surrounding blanks and letter case are removed. Example: " not
            // in " is stored as "NOT IN".
            Sql = (sql ?? "=").Trim().ToUpperInvariant();
        }

        /// <summary>
        /// The private setter means that, after construction, Sql is set only by the data-contract
        /// deserializer.
        /// </summary>
        [DataMember] public string Sql { get; private set; }

        public static implicit operator Operator(string sql)
        {
            // Each conversion creates a new instance, so comparisons must rely on the overridden
            // equality rather than on reference identity.
            return new Operator(sql);
        }

        /// <summary>Der SQL-Operator als Text, wie ihn Aufrufer mit Text-Operatoren weitergeben.</summary>
        public static implicit operator string(Operator @operator)
        {
            // A null Operator converts to a null string instead of throwing.
            return @operator == null ? null : @operator.Sql;
        }

        public static bool operator ==(Operator links, Operator rechts)
        {
            // Goes through object.Equals, which handles null on either side before calling the
            // override, so null == null is true and null == Gleich is false.
            return Equals(links, rechts);
        }

        public static bool operator !=(Operator links, Operator rechts)
        {
            return !Equals(links, rechts);
        }

        public override bool Equals(object obj)
        {
            return obj is Operator anderer && anderer.Sql == Sql;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals because both use only Sql, so equal operators produce the
            // same hash code.
            return Sql.GetHashCode();
        }

        public override string ToString()
        {
            return Sql;
        }
    }
}
