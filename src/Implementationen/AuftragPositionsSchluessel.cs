using System;

namespace Implementationen
{
    /// <summary>
    /// Der AuftragPositionsSchluessel 
    /// </summary>
    public class AuftragPositionsSchluessel : IEquatable<AuftragPositionsSchluessel>
    {
        /// <summary>
        /// Holt oder setzt die BestNr.
        /// </summary>
        /// <value>Die BestNr.</value>
        public int BestNr { get; set; }

        /// <summary>
        /// Holt oder setzt die LfdNr.
        /// </summary>
        /// <value>
        /// Die LfdNr.
        /// </value>
        public short LfdNr { get; set; }

        #region Gleichheit

        /// <summary>
        /// Zeigt an, ob das aktuelle Objekt diesem Objekt entspricht.
        /// </summary>
        /// <param name="other">Ein Objekt, das mit diesem Objekt verglichen
        /// werden soll.</param>
        /// <returns>true, wenn die aktuelle Instanz gleich dem anderen Parameter ist,andernfalls false. </returns>
        public bool Equals(AuftragPositionsSchluessel other)
        {
            // ReferenceEquals is used here because == would call the overloaded operator again.
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only these two fields count, the same two that GetHashCode uses.
            return BestNr == other.BestNr && LfdNr == other.LfdNr;
        }

        /// <summary>
        /// Gibt einen Wert zurück, der angibt, ob diese Instanz gleich einem angegebenen Objekt ist.Überschreibt 
        /// <see cref="M:System.Object.Equals(System.Object)"/>.
        /// </summary>
        /// <param name="obj">Das zu <paramref name="obj"/> zu vergleichende Objekt.</param>
        /// <returns>true, wenn <paramref name="obj"/> und diese Instanz vom selben Typ sind und dieselben Werte aufweisen,andernfalls false. </returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type check means an instance of a derived class never equals a base
            // instance, even with the same BestNr and LfdNr.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((AuftragPositionsSchluessel)obj);
        }

        /// <summary>
        /// Gibt einen 32-Bit-Ganzzahl-Hashcode für die Instanz zurück. Überschreibt <see cref="M:System.Object.GetHashCode"/>.
        /// </summary>
        /// <returns>Ein 32-Bit-Ganzzahl-Hashcode.
        /// </returns>
        public override int GetHashCode()
        {
            // BestNr * 397 can overflow for large order numbers, so unchecked makes it wrap
            // instead of throwing in a checked build. For example, BestNr 10 gives 3970 before the
            // XOR with LfdNr's hash. Both properties are settable, so changing them while the key
            // sits in a dictionary or hash set leaves it unfindable.
            unchecked
            {
                return (BestNr * 397) ^ (LfdNr.GetHashCode());
            }
        }

        /// <summary>
        /// Der Operator prüft, ob zwei Objecte gleich sind.
        /// </summary>
        /// <param name="left">Das erste Object.</param>
        /// <param name="right">Das zweite Object.</param>
        /// <returns><c>true</c> wenn die Objecte gleich sind, sonst <c>false</c>.</returns>
        public static bool operator ==(AuftragPositionsSchluessel left, AuftragPositionsSchluessel right)
        {
            // object.Equals returns true for two nulls and false for one null without calling ==
            // again, so the operator cannot recurse.
            return object.Equals(left, right);
        }

        /// <summary>
        /// Der Operator prüft, ob zwei Objecte nicht gleich sind.
        /// </summary>
        /// <param name="left">Das erste Object.</param>
        /// <param name="right">Das zweite Object.</param>
        /// <returns><c>true</c> wenn die Objecte nicht gleich sind, sonst <c>false</c>.</returns>
        public static bool operator !=(AuftragPositionsSchluessel left, AuftragPositionsSchluessel right)
        {
            return !object.Equals(left, right);
        }

        #endregion Gleichheit


    }
}
