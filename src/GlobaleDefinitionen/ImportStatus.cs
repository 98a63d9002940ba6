namespace GlobaleDefinitionen
{
    /// <summary>Bearbeitungsstand einer Standardbridge-Zeile (brie_importstatus) und einer importierten Datei (brik_importstatus).</summary>
    public enum ImportStatus
    {
        /// <summary>Eingelesen, noch nicht geprueft.</summary>
        NichtInBearbeitung = 0,
        NochNichtImportiert = 0,
        /// <summary>Die Pruefung der Zeile (BrieSatzPruefenUndErgaenzen) ist ohne Fehler durchgelaufen.</summary>
        ZeilenweiseGeprueft = 1,
        Erfolgreich = ZeilenweiseGeprueft,
        /// <summary>Die Zeile war nicht lesbar oder eine Pruefung hat einen Fehler gemeldet.</summary>
        ErmittelnFehlgeschlagen = 2,
        /// <summary>Der Artikel der Zeile ist geprueft und kann angelegt werden.</summary>
        ArtikelweiseGeprueft = 3,
        /// <summary>Alle Zeilen des Artikels haben die artikelweise Pruefung bestanden (BriArtikelPruefer).</summary>
        Komplett = ArtikelweiseGeprueft,
        /// <summary>Die Zeilen eines Artikels passen nicht zusammen (Eigenschaften, Groessen).</summary>
        Fehler = 4,
        /// <summary>Artikelweise geprueft, die Stammdaten mithilfe der Mapping-Tabellen ergaenzt (BrieStammdatenPruefer): bereit zur Artikelanlage.</summary>
        MithilfeVonMappingTabellen = ArtikelweiseGeprueft,
        InArbeit = 5,
        ErfolgreichImportiert = 6,
        /// <summary>Der Artikel der Zeile ist angelegt, ihr Bestand noch nicht gebucht.</summary>
        ArtikelGespeichert = 7,
        /// <summary>Artikel und Bestand der Zeile sind gespeichert.</summary>
        Gespeichert = 8,
        /// <summary>Der Artikel ist schon vorhanden.</summary>
        KeyFehler = 9,
        FehlerBeiSistOderInsis = 10,
        /// <summary>Das Anlegen des Artikels ist fehlgeschlagen.</summary>
        FehlerBeimSichern = 11,
        FehlerInStandardwarengruppe = 12,

        // Stand einer Datei (brik)
        DateiImportiert = 1,
        DateiGeprueft = 2,
        StammdatenImportiert = 3,
        /// <summary>Die Artikel der Datei sind angelegt; ihre Zeilen bleiben beim Loeschen stehen (AutoBridgeLoescher).</summary>
        IstImportiert = 7,
        IstGeloescht = 13,

        /// <summary>Kein Status: der bisherige bleibt (BriArtikelPruefer).</summary>
        Unbekannt = 255
    }
}
