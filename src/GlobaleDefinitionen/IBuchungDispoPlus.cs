/*
 * Input of a dispo-plus booking: the article key pair, the target order and line, delivery and
 * currency data, catalogue data, the distribution key, purchase conditions and the size positions.
 */
using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Dispo plus: Groessen eines Artikels werden in einen Auftrag (bkop_bestnr) je Filiale disponiert.</summary>
    public interface IBuchungDispoPlus : IBuchung
    {
        int KeyAgru { get; set; }
        byte KeyAaus { get; set; }
        int Bestellnummer { get; set; }
        /// <summary>
        /// LfdNr is a short here, while dispo-minus positions carry LaufendeNummer as an int.
        /// </summary>
        short LfdNr { get; set; }
        DateTime Liefertermin { get; set; }
        string Waehrung { get; set; }
        string Katalognummer { get; set; }
        string Warengruppe { get; set; }
        int KeyVert { get; set; }
        ErweiterteRabattParameter Einkaufskonditionen { get; set; }
        IList<BuchungDispoPlusPosition> Positionen { get; set; }
    }
}
