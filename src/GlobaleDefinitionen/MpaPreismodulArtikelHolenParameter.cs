using System;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Womit die Positionen einer Marktplatzpreis-Aktion gefuellt und berechnet werden: Zusatzbedingungen fuer Artikel (Where),
    /// Bestand (AbesFili) und Marktplatzzuordnung (AmplStatement) als SQL-Text, die Aktion, ein Artikel und die AQ/Profitabilitaet von/bis.
    /// </summary>
    public class MpaPreismodulArtikelHolenParameter
    {
        public int KeyMpak { get; set; }
        public int? KeyAgru { get; set; }
        public string Where { get; set; }
        public string AbesFili { get; set; }
        public string AmplStatement { get; set; }
        public bool OhneBestandLaden { get; set; }
        public DateTime MpakVon { get; set; }
        public DateTime? MpakBis { get; set; }
        public DateTime? ZeitraumVon { get; set; }
        public DateTime? ZeitraumBis { get; set; }
        public decimal? AqVon { get; set; }
        public decimal? AqBis { get; set; }
        public decimal? ProfVon { get; set; }
        public decimal? ProfBis { get; set; }
    }
}
