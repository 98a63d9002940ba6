using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Schluesselpaar mit Wertgleichheit (zum Gruppieren nach Bestellnummer und laufender Nummer).</summary>
    public struct kp<T1, T2> : IEquatable<kp<T1, T2>>
    {
        public kp(T1 erster, T2 zweiter)
        {
            Erster = erster;
            Zweiter = zweiter;
        }

        public T1 Erster { get; }
        public T2 Zweiter { get; }

        public bool Equals(kp<T1, T2> anderer)
        {
            return EqualityComparer<T1>.Default.Equals(Erster, anderer.Erster) && EqualityComparer<T2>.Default.Equals(Zweiter, anderer.Zweiter);
        }

        public override bool Equals(object obj)
        {
            return obj is kp<T1, T2> anderer && Equals(anderer);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (EqualityComparer<T1>.Default.GetHashCode(Erster) * 397) ^ EqualityComparer<T2>.Default.GetHashCode(Zweiter);
            }
        }
    }
}
