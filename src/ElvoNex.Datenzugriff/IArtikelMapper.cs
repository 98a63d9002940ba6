using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IArtikelMapper : IDatenMapper<Artikel>
    {
        PreisPosition HoleArtikelpreiseFuer(ServerParameter parameter, ArtikelSuche artikel, GroesseSuche groesse, int keyFili, DateTime abDatum);

        bool IstArtikelInPreisAktion(ServerParameter serverParameter, int keyAgru, int keyAaus, DateTime pruefDatum);
    }
}
