/*
 * Declares article number handling: width and start position per Artikeleigenschaft, building the
 * number for an Artikel or writing it into the Artikel, each with a flag to reset the running
 * number, reading the running number back out of a number string, and two switches,
 * BeiFehlerInIlogSchreiben and LfdNrIstNull.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public interface IArtikelnummerVerwalter
    {
        int ErmittleEigenschaftsbreiteFuer(Artikeleigenschaft eigenschaft);

        int ErmittleStartPositionVon(Artikeleigenschaft eigenschaft);

        ArtikelnummerInformation ErmittleArtikelnummerInformationenAus(ServerParameter parameter, Artikel artikel);

        string ErmittleArtikelnummerAus(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen);

        string ErmittleArtikelnummer(ServerParameter parameter, Artikel artikel, bool lfdnrZuruecksetzen);

        void SetzeArtikelnummerIn(ServerParameter parameter, Artikel artikel,
            bool lfdnrZuruecksetzen);

        string ErmittleLfdNrAusDerArtikelnummer(string artikelnummer);

        bool BeiFehlerInIlogSchreiben { get; set; }

        bool LfdNrIstNull { get; set; }
    }
}
