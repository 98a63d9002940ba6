/*
 * Extends the Bpag mapper with four calls. They give an article's next delivery date as nullable
 * and count the branches in one order. They also move one position to another distribution and
 * update an EK condition from a dispo booking position.
 */
using GlobaleDefinitionen;
using GlobaleDefinitionen.Buchungen;

namespace ElvoNex.Datenzugriff
{
    public interface IBpagMapper : IDatenMapper<Bpag>
    {
        System.DateTime? ErmittleNaechstenLieferterminFuer(ServerParameter serverParameter, int keyAgru, byte keyAaus);
        FilialenImAuftrag ErmittleAnzahlDerFilialenImAuftrag(ServerParameter serverParameter, int bestellNr);
        int AendereVerteilung(ServerParameter serverParameter, BpagParameter position, int keyVert);
        int AktualisiereEkKondition(ServerParameter serverParameter, BuchungDispoEkKonditionen buchung, BuchungDispoEkKonditionenPosition position);
    }
}
