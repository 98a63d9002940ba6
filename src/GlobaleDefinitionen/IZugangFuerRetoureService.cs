/*
 * Books a list of return receipts and reports the keys of booked returns; it is not a WCF
 * contract.
 */
using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    public interface IZugangFuerRetoureService
    {
        FehlerObjekt Buche(List<BuchungZugangFuerRetoure> buchungen);
        IList<int> HoleGebuchteRetourenKeys();
    }
}
