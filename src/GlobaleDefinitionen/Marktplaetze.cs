using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marktplatz eines Artikels mit seinem Aktiv-Kennzeichen.</summary>
    [DataContract]
    public class Marktplatz : AbbildungBasis
    {
        public Marktplatz()
        {
        }

        public Marktplatz(Mapl mapl)
        {
            mapl_key_mapl = mapl.mapl_key_mapl;
            mapl_aktiv = mapl.mapl_aktiv;
        }

        [DataMember] public int mapl_key_mapl { get; set; }
        [DataMember] public bool mapl_aktiv { get; set; }
    }

    /// <summary>Die Marktplaetze eines Artikels, ueber den Schluessel des Marktplatzes (mapl_key_mapl) angesprochen.</summary>
    [CollectionDataContract]
    public class Marktplaetze : List<Marktplatz>
    {
        public new Marktplatz this[int keyMapl]
        {
            get { return Find(m => m.mapl_key_mapl == keyMapl); }
            set
            {
                RemoveAll(m => m.mapl_key_mapl == keyMapl);
                Add(value);
            }
        }
    }
}
