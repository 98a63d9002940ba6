namespace GlobaleDefinitionen.Artikelverwaltung
{
    /// <summary>Berechnet die Preise einer Preisposition; haelt die Position, an der gerade gerechnet wird.</summary>
    public interface IPreisPositionsBerechner
    {
        PreisPosition PreisPosition { get; set; }
    }

    /// <summary>Berechnet die Preise einer Preisposition; haelt die Position, an der gerade gerechnet wird.</summary>
    public class PreisPositionsBerechner : IPreisPositionsBerechner
    {
        /// <summary>
        /// Mutable state: setting it changes the position for every user of this instance.
        /// </summary>
        public PreisPosition PreisPosition { get; set; }
    }
}
