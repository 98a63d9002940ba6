using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Wie ein Rabatt zu den vorigen kommt: addiert (Summierung, auch Aufschlag genannt) oder als Kettenrabatt auf den Rest.</summary>
    [DataContract]
    public enum RabattSummierungsArt
    {
        [EnumMember] Summierung = 0,
        [EnumMember] Aufschlag = Summierung,
        [EnumMember] Kettensatz = 1
    }
}
