using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Der Mandant als Absender eines Belegs: Stammdaten (mans), Mandant (mand), Anschrift und Logo.</summary>
    [DataContract]
    public class BestellMandant
    {
        [DataMember] public Mans Mans { get; set; }
        [DataMember] public Mand Mand { get; set; }
        [DataMember] public Adre Adre { get; set; }
        [DataMember] public byte[] Logo { get; set; }

        public short KeyMand
        {
            get { return Mand == null ? (short)0 : Mand.mand_mandant; }
        }
    }
}
