/*
 * Result type for saving an action; it adds nothing to PmaAktionAbschlussErgebnis.
 */
namespace Implementationen
{
    public class PmaAktionSpeichernErgebnis : PmaAktionAbschlussErgebnis
    {
    }
}
