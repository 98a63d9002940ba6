/*
 * Maps selected ANB positions and sets a new delivery date on one of them.
 * AktualisiereLiefertermin returns nothing, so the getter-only AktuelleFehlermeldungen is the only
 * error channel here.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IAnbLieferterminMapper : IDatenMapper<AnbAusgewaehltePosition>
    {
        void AktualisiereLiefertermin(ServerParameter serverParameter, AnbAusgewaehltePosition position, DateTime liefertermin);
        FehlerObjekt AktuelleFehlermeldungen { get; }
    }
}
