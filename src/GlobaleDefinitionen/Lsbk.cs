using System;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Ein Artikellieferschein eines Transfers (Tabelle lsbk): seine Nummer, die Nummer des Pakets, in dem er reist, wann und von wem
    /// er angelegt wurde und die Buchungsart des Versands (5: direkte Filialverschiebung, sonst ueber das Transferkonto).
    /// </summary>
    [DataContract]
    public class Lsbk : AbbildungBasis
    {
        [DataMember] public short lsbk_mandant { get; set; }
        [DataMember] public int lsbk_key_lsbk { get; set; }
        [DataMember] public string lsbk_nummer { get; set; }
        [DataMember] public string lsbk_paket { get; set; }
        [DataMember] public DateTime? lsbk_anlage { get; set; }
        [DataMember] public string lsbk_userid { get; set; }
        [DataMember] public short lsbk_buchart { get; set; }
    }
}
