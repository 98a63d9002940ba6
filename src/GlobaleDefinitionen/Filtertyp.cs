/*
 * Defines the kinds of filter criterion, where several names map to one value. Values run from 0
 * to 15. Values 8 to 15 each have a single name.
 */
namespace GlobaleDefinitionen
{
    /// <summary>
    /// Art eines Filterkriteriums. Die Oder-Arten verknuepfen ein Kriterium mit OR an das folgende,
    /// alle anderen mit AND. Namen, die dasselbe meinen, teilen sich einen Wert.
    /// </summary>
    public enum Filtertyp
    {
        /// <summary>
        /// Because aliases share values, parsing any alias gives the base value. ToString of a
        /// shared value may return any of its names, so only the number identifies the kind.
        /// </summary>
        Und = 0,
        UND = Und,
        And = Und,
        AndFilter = Und,
        UndMit = Und,
        UndVerknuepft = Und,
        UndVerknuepfung = Und,
        UndExpression = Und,
        Verknuepfung = Und,

        Oder = 1,
        ODER = Oder,
        Or = Oder,
        OR = Oder,
        OrExpression = Oder,
        OderMit = Oder,
        SqlOder = Oder,

        Normal = 2,
        Default = Normal,
        Filter = Normal,
        StandardFilter = Normal,
        Alle = Normal,
        Immer = Normal,

        Gleich = 3,
        Equal = Gleich,
        Equalsrequest = Gleich,
        Exakt = Gleich,
        Büro = Gleich,

        Text = 4,
        Stringfilter = Text,
        StringIst = Text,
        WIE = Text,
        Suche = Text,

        Integer = 5,
        Int = Integer,
        IntWert = Integer,
        Typsicher = Integer,

        SQL = 6,
        SqlExtra = SQL,
        SqlFilter = SQL,
        WHERE = SQL,
        Where = SQL,
        Datenbank = SQL,

        Tabelle = 7,
        TABELLENFILTER = Tabelle,

        /// <summary>
        /// From here each value has exactly one name.
        /// </summary>
        FilterFestKriterium = 8,
        Manuell = 9,
        NichtsetzenAnd = 10,
        PrimaerAnzeigen = 11,
        PosServer = 12,
        Artikel = 13,
        BwFiltertyp = 14,
        B = 15
    }
}
