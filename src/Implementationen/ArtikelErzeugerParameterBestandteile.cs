/*
 * Holds six public fields and compares instances by value. Two instances are equal when all six
 * fields match. The hash code is built from the same six fields, so equal instances always get the
 * same hash, which lets the type serve as a dictionary or set key.
 */
using System;

namespace Implementationen
{
    public class ArtikelErzeugerParameterBestandteile : IEquatable<ArtikelErzeugerParameterBestandteile>
    {
        public Boolean Equals(ArtikelErzeugerParameterBestandteile other)
        {
            if (Object.ReferenceEquals(null, other))
            {
                return false;
            }

            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            return AgruMatchcode == other.AgruMatchcode
                && String.Equals(Bildname, other.Bildname)
                && Jahreskennzeichen == other.Jahreskennzeichen
                && KeyAgru == other.KeyAgru
                && KeyGebe == other.KeyGebe
                && KeyMwkz == other.KeyMwkz;
        }

        public override Boolean Equals(Object obj)
        {
            if (Object.ReferenceEquals(null, obj))
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so an instance of a derived type never equals an
            // instance of this type, even when all fields match.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            
            return Equals((ArtikelErzeugerParameterBestandteile)obj);
        }

        public override Int32 GetHashCode()
        {
            unchecked
            {
                var hashCode = AgruMatchcode;
                // Each step multiplies by 397 and XORs in the next field; unchecked lets overflow
                // wrap instead of throwing. A null Bildname adds 0, which agrees with
                // String.Equals treating two nulls as equal.
                hashCode = (hashCode * 397) ^ (Bildname != null ? Bildname.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Jahreskennzeichen.GetHashCode();
                hashCode = (hashCode * 397) ^ KeyAgru;
                hashCode = (hashCode * 397) ^ KeyGebe.GetHashCode();
                hashCode = (hashCode * 397) ^ KeyMwkz.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// The fields are mutable, so changing one after the instance is stored in a hash-based
        /// collection changes its hash and the collection can no longer find it.
        /// </summary>
        public int KeyAgru ;
        public int AgruMatchcode ;
        public byte KeyGebe ;
        public byte Jahreskennzeichen ;
        public short KeyMwkz ;
        public string Bildname ;
    }
}
