using System;

namespace GlobaleDefinitionen
{
    /// <summary>
    /// Womit die Artikel einer Preismodul-Aktion geholt werden: Zusatzbedingungen fuer Artikel (Where) und Bestand (AbesFili)
    /// als SQL-Text, die Aktion und ihr Zeitraum, Abverkaufsquote und Profitabilitaet von/bis und die Arbeitstabelle.
    /// </summary>
    public class PreismodulArtikelHolenParameter
    {
        public int KeyPmak { get; set; }
        public string Where { get; set; }
        public string AbesFili { get; set; }
        public bool OhneBestandLaden { get; set; }
        public DateTime PmakVon { get; set; }
        public DateTime? PmakBis { get; set; }
        public DateTime? ZeitraumVon { get; set; }
        public DateTime? ZeitraumBis { get; set; }
        public decimal? AqVon { get; set; }
        public decimal? AqBis { get; set; }
        public decimal? ProfVon { get; set; }
        public decimal? ProfBis { get; set; }
        public string TempTabName { get; set; }
    }
}
