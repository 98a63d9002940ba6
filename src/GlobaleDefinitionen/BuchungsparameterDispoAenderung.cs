using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Neue Preise fuer die Positionen eines Auftragsartikels (bestnr, lfd_nr); AusfuehrerDispoAenderung schreibt sie in bpag.</summary>
    public class BuchungsparameterDispoAenderung
    {
        public BuchungsparameterDispoAenderung()
        {
            Positionen = new List<BuchungsparameterDispoAenderungPosition>();
        }

        public int BestNr { get; set; }
        public int LfdNr { get; set; }
        public int KeyAgru { get; set; }
        public byte KeyAaus { get; set; }
        public string Waehrung { get; set; }
        public IList<BuchungsparameterDispoAenderungPosition> Positionen { get; set; }
    }
}
