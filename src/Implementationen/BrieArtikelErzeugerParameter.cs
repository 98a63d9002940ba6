/*
 * Holds the Agru, Aaus and Attr records and the Aean, Arek and Arvk lists from which one article
 * is created, and compares instances by all six properties.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class BrieArtikelErzeugerParameter
	{
		public Agru Agru { get; set; }
		public Aaus Aaus { get; set; }
		public Attr Attr { get; set; }
        public IList<Aean> ListeAean { get; set; }
        public IList<Arek> ListeArek { get; set; }
        public IList<Arvk> ListeArvk { get; set; }

		protected bool Equals(BrieArtikelErzeugerParameter other)
		{
			// The list properties are compared with object.Equals, so each list's own Equals
			// decides; for List<T> that is reference identity, not element-by-element comparison.
			return Equals(Aaus, other.Aaus) && Equals(Agru, other.Agru) && Equals(Attr, other.Attr)
				&& Equals(ListeAean, other.ListeAean) && Equals(ListeArek, other.ListeArek) && Equals(ListeArvk, other.ListeArvk);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((BrieArtikelErzeugerParameter) obj);
		}

		public override int GetHashCode()
		{
		    // The multiplication is allowed to wrap on overflow. For example, with Aaus hashing to
		    // 1, Agru to 2 and the rest null: (1*397)^2 = 399, then 399*397^0 = 158403, and so on.
		    unchecked
		    {
		        int hashCode = (Aaus != null ? Aaus.GetHashCode() : 0);
		        hashCode = (hashCode*397) ^ (Agru != null ? Agru.GetHashCode() : 0);
		        hashCode = (hashCode*397) ^ (Attr != null ? Attr.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ListeAean != null ? ListeAean.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ListeArek != null ? ListeArek.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ListeArvk != null ? ListeArvk.GetHashCode() : 0);
                return hashCode;
		    }
		}
	}
}
