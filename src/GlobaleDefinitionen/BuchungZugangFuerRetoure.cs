using System;

namespace GlobaleDefinitionen
{
    /// <summary>Die Buchung der vom Lieferanten zurueckgekommenen Retouren (RetourenKeys, kommagetrennt) in den Bestand der Filiale KeyFiliBestand.</summary>
    public class BuchungZugangFuerRetoure
    {
        public ServerParameter Parameter { get; set; }
        public DateTime BuchDatum { get; set; }
        public decimal Gutschrift { get; set; }
        public short Lieferantenantwort { get; set; }
        public int KeyFiliBestand { get; set; }
        public bool BestandGebucht { get; set; }
        public bool Kundeinformiert { get; set; }
        public string RetourenKeys { get; set; }
    }
}
