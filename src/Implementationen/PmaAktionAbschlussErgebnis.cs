/*
 * Result holder that carries only a booking error object, exposed through IBuchungsergebnis.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class PmaAktionAbschlussErgebnis : IBuchungsergebnis
  {
    public FehlerObjekt Buchungsfehler { get; set; }
  }
}
