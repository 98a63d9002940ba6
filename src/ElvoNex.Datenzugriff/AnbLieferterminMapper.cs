/*
 * Sets bpar_liefzeit on one order line, identified by Mandant, order number and line number. If no
 * row is updated, a message naming the line is added to AktuelleFehlermeldungen instead of an
 * exception being thrown.
 */
using System;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Schreibt den Liefertermin einer Auftragsposition (bpar_liefzeit); eine nicht gefundene Position kommt in die AktuellenFehlermeldungen.</summary>
    public class AnbLieferterminMapper : DatenMapper<AnbAusgewaehltePosition>, IAnbLieferterminMapper
    {
        private const string _SqlAktualisiereLiefertermin = @"
UPDATE dbo.bpar
   SET bpar_liefzeit = @Liefertermin
 WHERE bpar_mandant = @Mandant
   AND bpar_bestnr  = @BestNr
   AND bpar_lfd_nr  = @LfdNr";

        public AnbLieferterminMapper()
        {
        }

        public AnbLieferterminMapper(IDbZugriff dbZugriff) : base(dbZugriff)
        {
        }

        public void AktualisiereLiefertermin(ServerParameter serverParameter, AnbAusgewaehltePosition position, DateTime liefertermin)
        {
            _PruefeServerParameter(serverParameter);
            _ServerParameter = serverParameter;
            var parameter = _ErstelleParameterliste();
            parameter["@Liefertermin"] = liefertermin;
            parameter["@BestNr"] = position.BestellNr;
            parameter["@LfdNr"] = position.LaufendeNr;
            // The affected row count decides the outcome: 0 means no bpar row has this Mandant,
            // order number and line number, and any higher count adds no message.
            if (DbZugriff.FuehreBefehlAus(_SqlAktualisiereLiefertermin, parameter) == 0)
            {
                AktuelleFehlermeldungen.Add(new Fehler { Fehlermeldung = $"Auftragsposition {position.BestellNr}/{position.LaufendeNr} nicht gefunden." });
            }
        }
    }
}
