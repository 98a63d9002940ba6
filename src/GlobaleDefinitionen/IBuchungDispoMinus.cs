using System;
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Dispo minus: offene Dispositionen eines Artikels in einer Filiale werden storniert (frei oder als Festsortiment).</summary>
    public interface IBuchungDispoMinus : IBuchung
    {
        int KeyAgru { get; set; }
        byte KeyAaus { get; set; }
        int KeyFili { get; set; }
        DateTime Buchungsdatum { get; set; }
        string FsName { get; set; }
        int FsNummer { get; set; }
        string FsEan { get; set; }
        int FsAnzahl { get; set; }
        IList<BuchungDispoMinusPosition> Positionen { get; set; }
        bool HatPositionen();
    }
}
