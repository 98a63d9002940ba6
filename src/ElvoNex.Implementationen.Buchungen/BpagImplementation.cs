/*
 * Serves the dispatch positions of orders through the generic base and its mapper. Two read-only
 * queries, for the next delivery date and for the branches in an order, are passed straight
 * through. A distribution change is applied position by position.
 */
using System;
using System.Collections.Generic;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>Die Dispo-Positionen der Bestellungen (bpag).</summary>
    public class BpagImplementation : ImplementationenBasis<Bpag, IBpagMapper>, IBpagService
    {
        public BpagImplementation() : base(new BpagMapper())
        {
        }

        public BpagImplementation(IBpagMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public DateTime? ErmittleNaechstenLieferterminFuer(ServerParameter parameter, int keyAgru, byte keyAaus)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.ErmittleNaechstenLieferterminFuer(parameter, keyAgru, keyAaus);
        }

        public FilialenImAuftrag ErmittleAnzahlDerFilialenImAuftrag(ServerParameter parameter, int bestellNr)
        {
            _ErstelleBenoetigtenMapper(parameter);
            return Mapper.ErmittleAnzahlDerFilialenImAuftrag(parameter, bestellNr);
        }

        public FehlerObjekt AendereVerteilung(ServerParameter parameter, IList<BpagParameter> parameterListe, int keyVert)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);
                // Each position is changed by its own mapper call. An exception ends the loop, so
                // later positions are not reached.
                foreach (var position in parameterListe)
                {
                    Mapper.AendereVerteilung(parameter, position, keyVert);
                }
                return new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
                // The caller gets a fixed message; the exception text only goes to the log.
                return new FehlerObjekt("Verteilung der Dispo-Positionen konnte nicht geaendert werden.");
            }
        }
    }
}
