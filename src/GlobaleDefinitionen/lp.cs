using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Wertepaar, das als Schluessel (etwa beim Gruppieren) nach seinen beiden Werten vergleicht.</summary>
    public class lp<T1, T2>
    {
        public lp(T1 erster, T2 zweiter)
        {
            Erster = erster;
            Zweiter = zweiter;
        }

        public T1 Erster { get; private set; }

        public T2 Zweiter { get; private set; }

        public override bool Equals(object obj)
        {
            var anderes = obj as lp<T1, T2>;
            return anderes != null && EqualityComparer<T1>.Default.Equals(Erster, anderes.Erster)
                && EqualityComparer<T2>.Default.Equals(Zweiter, anderes.Zweiter);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(Erster) * 397 ^ EqualityComparer<T2>.Default.GetHashCode(Zweiter);
        }
    }
}
