namespace GlobaleDefinitionen
{
    /// <summary>Bearbeitungsstand einer Standardbridge-Zeile (brie_importstatus).</summary>
    public enum ImportStatus
    {
        /// <summary>Eingelesen, noch nicht geprueft.</summary>
        NichtInBearbeitung = 0,
        /// <summary>Die Pruefung der Zeile (BrieSatzPruefenUndErgaenzen) ist ohne Fehler durchgelaufen.</summary>
        ZeilenweiseGeprueft = 1,
        /// <summary>Die Zeile war nicht lesbar oder eine Pruefung hat einen Fehler gemeldet.</summary>
        ErmittelnFehlgeschlagen = 2,
        /// <summary>Der Artikel der Zeile ist geprueft und kann angelegt werden.</summary>
        ArtikelweiseGeprueft = 3,
        /// <summary>Artikelweise geprueft, die Stammdaten mithilfe der Mapping-Tabellen ergaenzt (BrieStammdatenPruefer): bereit zur Artikelanlage.</summary>
        MithilfeVonMappingTabellen = ArtikelweiseGeprueft,
        InArbeit = 5,
        ErfolgreichImportiert = 6,
        /// <summary>Der Artikel der Zeile ist angelegt, ihr Bestand noch nicht gebucht.</summary>
        ArtikelGespeichert = 7,
        /// <summary>Artikel und Bestand der Zeile sind gespeichert.</summary>
        Gespeichert = 8
    }
}
