using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Bucht Dispo plus: je Buchung muss der Auftrag bkop_bestnr = Bestellnummer vorhanden und offen sein; der Auftragsartikel
    /// (bpar) wird gefunden oder angelegt, je Position (Menge != 0) die bpag-Zeile erhoeht oder angelegt und abes_m_dispo erhoeht.
    /// Ohne Datenzugriff in einer eigenen Transaktion, die bei einem Fehler zurueckgerollt wird.
    /// </summary>
    public class DispoPlusImplementation : DispoBuchungImplementationBasis<BuchungDispoPlus>, IDispoPlusService
    {
        public DispoPlusImplementation() : this(new DispoBuchungMapper(), new DbSessionFactory())
        {
        }

        public DispoPlusImplementation(IDispoBuchungMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        protected override FehlerObjekt _Buche(BuchungDispoPlus buchung)
        {
            if (buchung == null || buchung.Positionen == null || !buchung.Positionen.Any(x => x.Menge != 0))
            {
                return new FehlerObjekt();
            }
            if (buchung.Parameter == null)
            {
                return new FehlerObjekt("Die Buchung hat keine Serverparameter.");
            }
            var auftrag = _Mapper.HoleAuftrag(buchung.Parameter, buchung.Bestellnummer);
            if (auftrag == null)
            {
                return new FehlerObjekt(string.Format("Der Auftrag {0} ist nicht vorhanden.", buchung.Bestellnummer));
            }
            if (auftrag.bkop_statuswe != (byte)BkopStatuswe.Offen)
            {
                return new FehlerObjekt(string.Format("Der Auftrag {0} ist nicht offen.", auftrag.bkop_auftragsnr));
            }
            var laufendeNummer = _Mapper.ErmittleOderErstelleAuftragsartikel(buchung.Parameter, buchung);
            buchung.LfdNr = laufendeNummer;
            foreach (var position in buchung.Positionen.Where(x => x.Menge != 0))
            {
                _Mapper.BucheDispoPlusPosition(buchung.Parameter, buchung, laufendeNummer, position);
            }
            return new FehlerObjekt();
        }
    }
}
