using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Ein Marktplatz eines Artikels: der Marktplatz (mapl) und ob der Artikel dort aktiv ist.</summary>
    [DataContract]
    public class Marktplatz : Mapl
    {
        /// <summary>Aktiv (GleichNummer) oder nicht (UngleichNummer), wie die Merkmalsbearbeitung es zeigt.</summary>
        [DataMember] public FilterOptionenBool Aktiv { get; set; }

        public Marktplatz()
        {
        }

        public Marktplatz(Mapl mapl)
        {
            mapl_key_mapl = mapl.mapl_key_mapl;
            mapl_bezeichnung = mapl.mapl_bezeichnung;
            mapl_default_aktiv = mapl.mapl_default_aktiv;
            mapl_aktiv = mapl.mapl_aktiv;
            ampl_key_agru = mapl.ampl_key_agru;
        }
    }
}
