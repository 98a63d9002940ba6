using System;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse einer Filialverschiebung: Menge von einer Filiale direkt an eine andere.</summary>
    public class BuchungFilialverschiebungPosition
    {
        public int VonKeyFiliale { get; set; }
        public int AnKeyFiliale { get; set; }
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public byte PosRef { get; set; }
        public int Menge { get; set; }
        public DateTime Buchungsdatum { get; set; }
        public int KeyPers { get; set; }
    }
}
