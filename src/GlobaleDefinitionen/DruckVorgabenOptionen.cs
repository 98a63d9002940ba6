/*
 * Numbers the print options in groups of three per booking process, always card, delivery note,
 * label: 2201 to 2203 goods receipt, 2204 to 2206 comparison, 2207 to 2209 comparison close, 2210
 * to 2212 stock change, 2213 to 2215 deliveries, consumption and corrections. The enum is based on
 * short.
 */
namespace GlobaleDefinitionen
{
    /// <summary>Die Optionen (opti_option), ob bei einem Buchungsvorgang Karteikarte, Lieferschein oder Etikett gedruckt werden ("1": ja).</summary>
    public enum DruckVorgabenOptionen : short
    {
        DruckeKarteikarteBeimWareneingang = 2201,
        DruckeLieferscheinBeimWareneingang = 2202,
        DruckeEtikettBeimWareneingang = 2203,
        DruckeKarteikarteBeimAbgleich = 2204,
        DruckeLieferscheinBeimAbgleich = 2205,
        DruckeEtikettBeimAbgleich = 2206,
        DruckeKarteikarteBeimAbgleichabschluss = 2207,
        DruckeLieferscheinBeimAbgleichabschluss = 2208,
        DruckeEtikettBeimAbgleichabschluss = 2209,
        DruckeKarteikarteBeiBestandsaenderung = 2210,
        DruckeLieferscheinBeiBestandsaenderung = 2211,
        DruckeEtikettBeiBestandsaenderung = 2212,
        DruckeKarteikarteBeiLieferungenVerbraucheBerichtigungen = 2213,
        DruckeLieferscheinBeiLieferungenVerbraucheBerichtigungen = 2214,
        DruckeEtikettBeiLieferungenVerbraucheBerichtigungen = 2215
    }
}
