using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Buchungen
{
    public interface IDispoPlusEkNettoBerechner
    {
        /// <summary>Der Gesamtrabatt in Prozent fuer die Filiale (0: nur Konditionen ohne Filiale).</summary>
        decimal BerechneRabatt(int keyFili, ErweiterteRabattParameter rabattParameter);

        /// <summary>EK-Netto = EK-Brutto abzueglich Gesamtrabatt, plus Kosten, auf 2 Stellen.</summary>
        decimal BerechneEkNetto(int keyFili, decimal ekBrutto, decimal kosten, ErweiterteRabattParameter rabattParameter);

        /// <summary>Setzt EkNetto jeder Position aus EkBrutto, EkKosten und den Konditionen ihrer Filiale.</summary>
        void BerechneEkNettoFuer(IEnumerable<BuchungDispoPlusPosition> positionen, ErweiterteRabattParameter rabattParameter);
    }
}
