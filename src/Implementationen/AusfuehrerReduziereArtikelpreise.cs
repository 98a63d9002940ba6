/*
 * Reduces article prices through a database procedure call that takes the mandant, price action
 * key, discount and comma-separated agru keys. Any exception is logged and its message is added to
 * the result's Buchungsfehler, so callers read that list rather than catching.
 */
using System;
using System.Collections.Generic;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    /// <summary>
    /// Ruft die Prozedur dbo.reduziereartikelpreise (Mandant, Preisaktion, Rabatt in %, agru-Schluessel mit Komma) auf.
    /// </summary>
    public class AusfuehrerReduziereArtikelpreise : IAusfuehrerReduziereArtikelpreise
    {
        /// <summary>
        /// The four dictionary keys in Execute must match these @ placeholders exactly.
        /// </summary>
        private const string _SpAufruf = "CALL dbo.reduziereartikelpreise(@Mandant, @KeyPrak, @Rabatt, @ListeKeyAgru)";
        private IDbZugriff _DbZugriff;

        public void InitialisiereAusfuehrer(IDbZugriff dbZugriff)
        {
            _DbZugriff = dbZugriff;
        }

        public ErgebnisReduziereArtikelpreise Execute(ServerParameter serverParameter, IBuchungsparameterReduziereArtikelpreise buchungsparameter)
        {
            var ergebnis = new ErgebnisReduziereArtikelpreise();
            // Without a prior InitialisiereAusfuehrer, a fresh access from DatenzugriffFabrik is
            // used. A null key list is sent as an empty string.
            try
            {
                (_DbZugriff ?? DatenzugriffFabrik.ErzeugeDbZugriff()).FuehreBefehlAus(_SpAufruf, new Dictionary<string, object>
                {
                    { "@Mandant", serverParameter.Mandant },
                    { "@KeyPrak", buchungsparameter.KeyPrak },
                    { "@Rabatt", buchungsparameter.Rabatt },
                    { "@ListeKeyAgru", buchungsparameter.ListeKeyAgru ?? string.Empty }
                });
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter == null ? string.Empty : serverParameter.UserId, "IPOS");
                ergebnis.Buchungsfehler.Add(ex.Message);
            }
            return ergebnis;
        }
    }
}
