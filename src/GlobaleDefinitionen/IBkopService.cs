namespace GlobaleDefinitionen
{
    public interface IBkopService : IImplementation<Bkop>
    {
        /// <summary>Der Lieferant der letzten Bestellung (hoechste bkop_bestnr), die den Artikel enthaelt; null, wenn keine.</summary>
        int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter parameter, int keyAgru);

        /// <summary>Speichert einen geaenderten Auftrag (Status Geaendert).</summary>
        FehlerObjekt AktualisiereAuftrag(ServerParameter parameter, Bkop auftrag);

        /// <summary>Ein neuer, noch nicht gespeicherter offener Auftrag des Lieferanten; Speichere vergibt bkop_bestnr.</summary>
        Bkop ErstelleNeuenAuftrag(ServerParameter parameter, int keyLief, int keyVert = 0);

        /// <summary>Der Auftrag des Mandanten mit dieser Auftragsnummer, sonst null.</summary>
        Bkop HoleBkopFuer(ServerParameter parameter, string auftragsnummer);

        /// <summary>Setzt die Auftragsart EDI (2) oder Papier (1) des Auftrags.</summary>
        FehlerObjekt AktualisiereArtEdiPdf(ServerParameter parameter, int bestnr, byte artEdi);

        /// <summary>Der zuletzt bestellte offene Auftrag (bkop_statuswe = 0) des Lieferanten, sonst null.</summary>
        Bkop HoleJuengstenOffenenAuftrag(ServerParameter parameter, int keyLief);

        /// <summary>Die groesste Auftragsnummer, die mit auftragsnummer beginnt (ohne Gross-/Kleinschreibung), sonst null.</summary>
        string HoleLetzteAuftragsnummer(ServerParameter parameter, string auftragsnummer);

        /// <summary>Alle Auftragsnummern "{auftragsnummer}_…".</summary>
        System.Collections.Generic.IList<string> HoleAuftragsnummern(ServerParameter parameter, string auftragsnummer);
        /// <summary>Setzt die Auftraege auf bestellt (bkop_statusbest = 1) und ihr Druckdatum auf heute.</summary>
        FehlerObjekt SetzeStatusAufBestelltUndDruckDatum(ServerParameter parameter, System.Collections.Generic.List<int> bestellNummern);

        /// <summary>Setzt die Saison (bkop_key_saison) der Auftraege.</summary>
        FehlerObjekt AktualisiereAuftragsSaison(ServerParameter parameter, int saison, System.Collections.Generic.IList<int> bestellNummern);
    }
}
