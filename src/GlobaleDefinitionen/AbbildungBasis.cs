/*
 * Base class for the table mappings: a serialised ElementStatus plus Key and Bezeichnung, which
 * return empty strings unless a subclass overrides them.
 */
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    [DataContract]
    public abstract class AbbildungBasis : IAbbildung
    {
        [DataMember] public ElementStatus Status { get; set; }

        public virtual string Key
        {
            get { return string.Empty; }
        }

        public virtual string Bezeichnung
        {
            get { return string.Empty; }
        }
    }
}
