using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Edifact.Export
{
    /// <summary>Liest die Daten der Bestellungen und schreibt aus ihnen die EDIFACT-Bestellnachrichten (ORDERS).</summary>
    public interface IBestellungsdatenErmittler
    {
        IBestellungsdatenErmittler ErmittleBestellungsdaten(ServerParameter parameter, List<int> bestellNummern);
        FehlerObjekt ErstelleEdiNachrichten();
    }
}
