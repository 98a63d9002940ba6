using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    public interface IBpagMapper : IDatenMapper<Bpag>
    {
        int AktualisiereEkKondition(ServerParameter serverParameter, BuchungDispoEkKonditionen buchung, BuchungDispoEkKonditionenPosition position);
    }
}
