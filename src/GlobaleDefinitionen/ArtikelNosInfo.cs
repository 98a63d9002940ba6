using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die NOS-Angaben eines Artikels beim Speichern: Lieferant, Startvorgang und die Mengen je Filiale und Groesse.</summary>
    [DataContract]
    public class ArtikelNosInfo
    {
        [DataMember] public int KeyAgru { get; set; }
        [DataMember] public byte KeyAaus { get; set; }
        [DataMember] public int KeyLief { get; set; }
        [DataMember] public bool OhneStartVorgang { get; set; }
        [DataMember] public IList<ArtikelInfoNosMengen> Mengen { get; set; }

        public bool IstArtikelOderLieferantUngueltig()
        {
            return KeyAgru < 1 || KeyAaus < 1 || KeyLief < 1;
        }

        /// <summary>Ohne Artikel oder ohne Mengen gibt es nichts in die abes zu schreiben.</summary>
        public bool IstDieInfoUngueltig()
        {
            return KeyAgru < 1 || KeyAaus < 1 || Mengen == null || !Mengen.Any();
        }
    }
}
