/*
 * Scales an image file down to fit a maximum width and height, keeping its aspect ratio, and
 * encodes it as JPEG. Both public methods go through _Verkleinere, which loads and resizes the
 * file and passes the bitmap to _AlsJpeg, which lowers the quality until the bytes fit the size
 * limit. VerkleinereUndSpeichereBild writes the bytes back to the same resolved path, replacing
 * the source file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace GlobaleDefinitionen
{
    /// <summary>Verkleinert ein Bild im Seitenverhaeltnis auf hoechstens Breite x Hoehe (JPEG); ueber maximaleDateiGroesse wird die Qualitaet gesenkt.</summary>
    public class BildSkalierer : IBildSkalierer
    {
        public Image VerkleinereBild(string dateinameMitPfad, int maximaleBreite, int maximaleHoehe, long maximaleDateiGroesse)
        {
            return Image.FromStream(new MemoryStream(_Verkleinere(dateinameMitPfad, maximaleBreite, maximaleHoehe, maximaleDateiGroesse)));
        }

        public void VerkleinereUndSpeichereBild(string dateinameMitPfad, int maximaleBreite, int maximaleHoehe, long maximaleDateiGroesse)
        {
            File.WriteAllBytes(DateiBasisOperationen.Pfad(dateinameMitPfad), _Verkleinere(dateinameMitPfad, maximaleBreite, maximaleHoehe, maximaleDateiGroesse));
        }

        private static byte[] _Verkleinere(string dateinameMitPfad, int maximaleBreite, int maximaleHoehe, long maximaleDateiGroesse)
        {
            using (var original = Image.FromFile(DateiBasisOperationen.Pfad(dateinameMitPfad)))
            {
                // The smaller of the two ratios wins, and the cap at 1.0 means small images are
                // never enlarged. For example, 4000x3000 with limits 800x800 gives min(0.2, 0.267)
                // = 0.2, so the result is 800x600.
                var faktor = Math.Min(1.0, Math.Min((double)maximaleBreite / original.Width, (double)maximaleHoehe / original.Height));
                // Truncating to int can reach 0 for a very thin image, so each side is kept at
                // least one pixel.
                var breite = Math.Max(1, (int)(original.Width * faktor));
                var hoehe = Math.Max(1, (int)(original.Height * faktor));
                using (var bild = new Bitmap(original, breite, hoehe))
                {
                    return _AlsJpeg(bild, maximaleDateiGroesse);
                }
            }
        }

        private static byte[] _AlsJpeg(Image bild, long maximaleDateiGroesse)
        {
            var codec = ImageCodecInfo.GetImageEncoders().First(x => x.FormatID == ImageFormat.Jpeg.Guid);
            byte[] inhalt = null;
            // Tries qualities 90, 80 and so on down to 10, stopping at the first result within the
            // limit. If none fits, the loop ends and the quality-10 bytes are returned anyway,
            // which also happens for a limit of zero or less.
            for (long qualitaet = 90; qualitaet >= 10; qualitaet -= 10)
            {
                using (var strom = new MemoryStream())
                using (var parameter = new EncoderParameters(1))
                {
                    // The quality is a long, so this EncoderParameter constructor takes it as the
                    // quality value.
                    parameter.Param[0] = new EncoderParameter(Encoder.Quality, qualitaet);
                    bild.Save(strom, codec, parameter);
                    inhalt = strom.ToArray();
                }
                if (inhalt.Length <= maximaleDateiGroesse)
                {
                    break;
                }
            }
            return inhalt;
        }
    }
}
