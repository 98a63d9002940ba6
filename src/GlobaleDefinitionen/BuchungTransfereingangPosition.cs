/*
 * One transfer position: source and target branch, article version, size, the Bkor number pair,
 * quantity, booking date and person.
 */
using System;

namespace GlobaleDefinitionen
{
    /// <summary>Eine Groesse einer Transferbuchung: Menge von einer Filiale an eine andere.</summary>
    public class BuchungTransfereingangPosition
    {
        public int VonKeyFiliale { get; set; }
        public int AnKeyFiliale { get; set; }
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public byte PosRef { get; set; }
        public int BkorNummer { get; set; }
        public int BkorBeBwNr { get; set; }
        public int Menge { get; set; }
        public DateTime Buchungsdatum { get; set; }
        public int KeyPers { get; set; }
    }
}
