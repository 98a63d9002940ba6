/*
 * Value object carrying the parameters for closing a price action: Mandant, Aktion, label type and
 * two print-job flags. Equality compares all five values, with an ordinal comparison for
 * EtikettenTyp, and GetHashCode mixes the same five values, so equal instances always hash alike.
 * The == and != operators go through object.Equals, which settles null cases before the typed
 * Equals runs.
 */
using System;
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    public class PmaAktionAbschlussParameter : IPmaAktionAbschlussParameter, IEquatable<PmaAktionAbschlussParameter>
    {
        public byte Mandant { get; set; }
        public int Aktion { get; set; }
        public string EtikettenTyp { get; set; }
        public bool DruckJobErstellen { get; set; }
        public bool NeuerDruckJob { get; set; }

        public bool Equals(PmaAktionAbschlussParameter other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Mandant == other.Mandant
                   && Aktion == other.Aktion
                   && string.Equals(EtikettenTyp, other.EtikettenTyp)
                   && DruckJobErstellen.Equals(other.DruckJobErstellen)
                   && NeuerDruckJob.Equals(other.NeuerDruckJob);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals a base
            // instance, which keeps Equals symmetric.
            if (obj.GetType() != GetType()) return false;
            return Equals((PmaAktionAbschlussParameter) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Mandant.GetHashCode();
                hashCode = (hashCode*397) ^ Aktion;
                // A null EtikettenTyp contributes 0, matching Equals, where two null label types
                // count as equal.
                hashCode = (hashCode*397) ^ (EtikettenTyp != null ? EtikettenTyp.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ DruckJobErstellen.GetHashCode();
                hashCode = (hashCode*397) ^ NeuerDruckJob.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(PmaAktionAbschlussParameter left, PmaAktionAbschlussParameter right)
        {
            // object.Equals(left, right) is true when both are null and false when only one is;
            // otherwise it calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(PmaAktionAbschlussParameter left, PmaAktionAbschlussParameter right)
        {
            return !Equals(left, right);
        }
    }
}
