/*
 * Shrinks an image file within limits for width, height and file size, and either returns the
 * Image or saves the result.
 */
using System.Drawing;

namespace GlobaleDefinitionen
{
    public interface IBildSkalierer
    {
        Image VerkleinereBild(string dateinameMitPfad, int maximaleBreite, int maximaleHoehe, long maximaleDateiGroesse);
        void VerkleinereUndSpeichereBild(string dateinameMitPfad, int maximaleBreite, int maximaleHoehe, long maximaleDateiGroesse);
    }
}
