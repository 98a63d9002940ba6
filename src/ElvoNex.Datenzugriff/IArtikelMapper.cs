/*
 * Adds several parts to the Artikel mapper. There is a price lookup by article, size, keyFili and
 * start date, and a check whether an article is in a price action on a given date. It also returns
 * the last edited article and holds settable error and EK visibility state.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelMapper : IDatenMapper<Artikel>
    {
        PreisPosition HoleArtikelpreiseFuer(ServerParameter parameter, ArtikelSuche artikel, GroesseSuche groesse, int keyFili, DateTime abDatum);

        FehlerObjekt AktuelleFehlermeldungen { get; set; }

        bool BenutzerDarfEkPreisAnzeigen { get; set; }

        string HoleZuletztBearbeitetenArtikel(ServerParameter parameter);

        bool IstArtikelInPreisAktion(ServerParameter serverParameter, int keyAgru, int keyAaus, DateTime pruefDatum);
    }
}
