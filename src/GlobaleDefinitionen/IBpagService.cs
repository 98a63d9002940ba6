namespace GlobaleDefinitionen
{
    public interface IBpagService : IImplementation<Bpag>
    {
        /// <summary>Der frueheste Liefertermin ab heute (bpar_liefzeit) der offenen Dispos des Artikels, sonst null.</summary>
        System.DateTime? ErmittleNaechstenLieferterminFuer(ServerParameter parameter, int keyAgru, byte keyAaus);
        /// <summary>Wie viele Filialen der Auftrag beliefert, mit der kleinsten davon; null, wenn er keine Groessen hat.</summary>
        FilialenImAuftrag ErmittleAnzahlDerFilialenImAuftrag(ServerParameter parameter, int bestellNr);

        /// <summary>Setzt den Verteilschluessel (bpag_key_vert) der Dispo-Positionen der Liste.</summary>
        FehlerObjekt AendereVerteilung(ServerParameter parameter, System.Collections.Generic.IList<BpagParameter> parameterListe, int keyVert);
    }
}
