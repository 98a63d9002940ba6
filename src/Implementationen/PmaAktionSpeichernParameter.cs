/*
 * Value object with the parameters for saving a price action: Mandant, Aktion and NurBisDatum.
 * Equality compares all three values, while the hash uses only Mandant and Aktion. The == and !=
 * operators route through object.Equals, which handles nulls first.
 */
using System;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class PmaAktionSpeichernParameter : IPmaAktionSpeichernParameter, IEquatable<PmaAktionSpeichernParameter>
    {
        public byte Mandant { get; set; }
        public int Aktion { get; set; }
        public byte NurBisDatum { get; set; }

        public bool Equals(PmaAktionSpeichernParameter other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Mandant == other.Mandant && Aktion == other.Aktion && NurBisDatum == other.NurBisDatum;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals a base
            // instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((PmaAktionSpeichernParameter) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Mandant.GetHashCode();
                // NurBisDatum is left out of the hash, so instances that differ only there share a
                // hash code but still compare unequal. Example: Mandant 1 and Aktion 5 give 1*397
                // = 397, and 397 ^ 5 = 392.
                hashCode = (hashCode*397) ^ Aktion;
                return hashCode;
            }
        }

        public static bool operator ==(PmaAktionSpeichernParameter left, PmaAktionSpeichernParameter right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PmaAktionSpeichernParameter left, PmaAktionSpeichernParameter right)
        {
            return !Equals(left, right);
        }
    }
}
