using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Die Dispo-Positionen (bpag); schreibt neues EK-Netto und Konditionszuordnung einer Position.</summary>
    public class BpagMapper : DatenMapper<Bpag>, IBpagMapper
    {
        private const string _SqlAktualisiereEkKondition = @"
UPDATE dbo.bpag
   SET bpag_ek       = @EkNetto,
       bpag_key_akez = @KeyAkez
 WHERE bpag_mandant  = @Mandant
   AND bpag_bestnr   = @BestNr
   AND bpag_lfd_nr   = @LfdNr
   AND bpag_key_agru = @KeyAgru
   AND bpag_key_aaus = @KeyAaus
   AND bpag_key_fili = @KeyFili
   AND bpag_pos_ref  = @PosRef";

        public int AktualisiereEkKondition(ServerParameter serverParameter, BuchungDispoEkKonditionen buchung, BuchungDispoEkKonditionenPosition position)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@EkNetto"] = position.EkNetto;
            parameter["@KeyAkez"] = position.KeyAkez == 0 ? (object)null : position.KeyAkez;
            parameter["@BestNr"] = buchung.BestNr;
            parameter["@LfdNr"] = buchung.LfdNr;
            parameter["@KeyAgru"] = buchung.KeyAgru;
            parameter["@KeyAaus"] = (short)buchung.KeyAaus;
            parameter["@KeyFili"] = position.KeyFili;
            parameter["@PosRef"] = (short)position.PosRef;
            return DbZugriff.FuehreBefehlAus(_SqlAktualisiereEkKondition, parameter);
        }
    }
}
