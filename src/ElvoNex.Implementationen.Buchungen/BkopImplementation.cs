/*
 * Manages order heads on top of the generic base implementation and its mapper. Saving an order
 * without an order number first asks the mapper for the next one, marks the order new and then
 * hands it to the base save. The update and EDI helpers end in that same save path, and new orders
 * built here are numbered there. Lookups by order number, supplier or status filter by the
 * caller's client through the base filter query. The remaining calls pass straight to mapper
 * methods; some catch and log exceptions, others let them propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Buchungen
{
    /// <summary>
    /// Die Bestellkoepfe (bkop). Ein Auftrag ohne bkop_bestnr bekommt beim Speichern die naechste Bestellnummer des Mandanten und
    /// wird eingefuegt, gleich welchen Status er traegt; ohne Auftragsnummer gilt die Bestellnummer als Auftragsnummer.
    /// </summary>
    public class BkopImplementation : ImplementationenBasis<Bkop, IBkopMapper>, IBkopService
    {
        public BkopImplementation() : base(new BkopMapper())
        {
        }

        public BkopImplementation(IBkopMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public override FehlerObjekt Speichere(ServerParameter parameter, Bkop element)
        {
            // Order number 0 marks an order not yet numbered. A null element, or one that already
            // has a number, goes to the base save unchanged.
            if (element != null && element.bkop_bestnr == 0)
            {
                try
                {
                    _ErstelleBenoetigtenMapper(parameter);
                    // A client already set on the order is kept; only 0 is replaced by the
                    // caller's client.
                    element.bkop_mandant = element.bkop_mandant == 0 ? parameter.Mandant : element.bkop_mandant;
                    element.bkop_bestnr = Mapper.HoleNaechsteBestellnummer(parameter);
                    // Example: next number 4711 and an empty order text give bkop_auftragsnr
                    // "4711".
                    element.bkop_auftragsnr = string.IsNullOrWhiteSpace(element.bkop_auftragsnr) ? element.bkop_bestnr.ToString() : element.bkop_auftragsnr;
                    // Forcing Neu overrides any status the caller set, including Geaendert from
                    // AktualisiereAuftrag.
                    element.Status = ElementStatus.Neu;
                }
                catch (Exception ex)
                {
                    // Errors while numbering are logged and returned, and the base save is then
                    // not reached.
                    LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                    return new FehlerObjekt(ex.Message);
                }
            }
            return base.Speichere(parameter, element);
        }

        public FehlerObjekt AktualisiereAuftrag(ServerParameter parameter, Bkop auftrag)
        {
            if (auftrag == null)
            {
                return new FehlerObjekt("Kein Auftrag.");
            }
            // Because Speichere resets an unnumbered order to Neu, this status only holds for
            // orders that already have a number.
            auftrag.Status = ElementStatus.Geaendert;
            return Speichere(parameter, auftrag);
        }

        public Bkop ErstelleNeuenAuftrag(ServerParameter parameter, int keyLief, int keyVert = 0)
        {
            // No order number is set, so it stays 0 and the order is numbered on its first
            // Speichere.
            return new Bkop
            {
                bkop_mandant = parameter.Mandant,
                bkop_key_lief = keyLief,
                bkop_key_vert = keyVert,
                bkop_bestart = (byte)BkopBestart.Normal,
                bkop_statusbest = (byte)BkopStatusbest.Neu,
                bkop_statuswe = (byte)BkopStatuswe.Offen,
                bkop_bestellt = DatumsBereitsteller.Jetzt(),
                Status = ElementStatus.Neu
            };
        }

        public Bkop HoleBkopFuer(ServerParameter parameter, string auftragsnummer)
        {
            // A null order number is searched as an empty string. With several matches, the first
            // one the query returns is taken.
            return HoleAlleFuerFilter(parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_mandant", parameter.Mandant),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_auftragsnr", auftragsnummer ?? string.Empty)
                }).FirstOrDefault();
        }

        public FehlerObjekt AktualisiereArtEdiPdf(ServerParameter parameter, int bestnr, byte artEdi)
        {
            var auftrag = HoleAlleFuerFilter(parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_mandant", parameter.Mandant),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_bestnr", bestnr)
                }).FirstOrDefault();
            if (auftrag == null)
            {
                return new FehlerObjekt("Kein Auftrag.");
            }
            // Only the EDI type changes before the order is saved as changed.
            auftrag.bkop_art_edi = artEdi;
            return AktualisiereAuftrag(parameter, auftrag);
        }

        public Bkop HoleJuengstenOffenenAuftrag(ServerParameter parameter, int keyLief)
        {
            return HoleAlleFuerFilter(parameter, new List<Filterkriterium>
                {
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_mandant", parameter.Mandant),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_key_lief", keyLief),
                    Filterkriterium.FilterkriteriumFuer(Filtertyp.Und, Operator.Gleich, "bkop_statuswe", (short)BkopStatuswe.Offen)
                })
                .OrderByDescending(x => x.bkop_bestellt ?? DateTime.MinValue)
                .ThenByDescending(x => x.bkop_bestnr)
                .FirstOrDefault();
        }

        public string HoleLetzteAuftragsnummer(ServerParameter parameter, string auftragsnummer)
        {
            _ErstelleBenoetigtenMapper(parameter);
            // Returns the first entry in whatever order the mapper gives, or null if no number
            // starts with the text.
            return Mapper.HoleAuftragsnummernDieBeginnenMit(parameter, auftragsnummer).FirstOrDefault();
        }

        public FehlerObjekt SetzeStatusAufBestelltUndDruckDatum(ServerParameter parameter, List<int> bestellNummern)
        {
            _ErstelleBenoetigtenMapper(parameter);
            // Exceptions are not caught here; on success the result is always an empty
            // FehlerObjekt.
            Mapper.SetzeStatusAufBestelltUndDruckDatum(parameter, bestellNummern);
            return new FehlerObjekt();
        }

        public FehlerObjekt AktualisiereAuftragsSaison(ServerParameter parameter, int saison, IList<int> bestellNummern)
        {
            try
            {
                _ErstelleBenoetigtenMapper(parameter);
                // A null list is replaced by an empty one before it reaches the mapper.
                Mapper.AktualisiereAuftragsSaison(parameter, saison, bestellNummern ?? new List<int>());
                return new FehlerObjekt();
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        public IList<string> HoleAuftragsnummern(ServerParameter parameter, string auftragsnummer)
        {
            _ErstelleBenoetigtenMapper(parameter);
            // Appends an underscore to the number before the prefix search, e.g. "A100" becomes
            // "A100_"; a null number becomes just "_".
            return Mapper.HoleAuftragsnummernDieBeginnenMit(parameter, auftragsnummer + "_");
        }

        public int? HoleKeyLiefDerLetztenBestellungFuer(ServerParameter parameter, int keyAgru)
        {
            try
            {
                // An exception is logged and answered with null, the same result as having no
                // supplier.
                return Mapper.HoleKeyLiefDerLetztenBestellungFuer(parameter, keyAgru);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return null;
            }
        }
    }
}
