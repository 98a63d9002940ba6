/*
 * Lists the return positions whose quantity is corrected; only Positionen is a DataMember, so
 * Parameter arrives as null after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public class BuchungMengenKorrekturFuerLagerRetoure : IBuchungMengenKorrekturFuerLagerRetoure, IBuchung
    {
        public BuchungMengenKorrekturFuerLagerRetoure()
        {
            Positionen = new List<BuchungMengenKorrekturFuerLagerRetourePosition>();
        }

        [DataMember] public List<BuchungMengenKorrekturFuerLagerRetourePosition> Positionen { get; set; }

        public ServerParameter Parameter { get; set; }
    }
}
