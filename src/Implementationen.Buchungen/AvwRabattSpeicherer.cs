/*
 * Saves an article's discount calculation as prak rows under one freshly drawn key. Speichere
 * opens its own session, runs key generation and insert in one transaction, and turns any
 * exception into a logged error object. SpeichereInBestehenderTransaktion does the same work on an
 * access the caller already holds, so it can be part of a larger transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen.Buchungen
{
    /// <summary>
    /// Legt eine neue Rabattkalkulation an: Schluessel aus dem Zaehler "prak" (dbo.schl), eine prak-Zeile je Rabatt (posnr 1..n).
    /// Das FehlerObjekt traegt den Schluessel in EingefuegterSchluessel; die Dispo-Positionen bekommen ihn als KeyPrak.
    /// </summary>
    public class AvwRabattSpeicherer : IAvwRabattSpeicherer
    {
        private const string _Zaehler = "prak";
        private readonly IDbSessionFactory _SessionFactory;

        public AvwRabattSpeicherer() : this(new DbSessionFactory())
        {
        }

        public AvwRabattSpeicherer(IDbSessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public FehlerObjekt Speichere(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte)
        {
            try
            {
                // Key generation and the inserts share this transaction.
                return _SessionFactory.CreateSession().FuehreInTransaktionAus(dbZugriff => SpeichereInBestehenderTransaktion(parameter, keyAgru, rabatte, dbZugriff));
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter == null ? string.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(ex.Message);
            }
        }

        public FehlerObjekt SpeichereInBestehenderTransaktion(ServerParameter parameter, int keyAgru, IList<RabattKalkulationPosition> rabatte, IDbZugriff dbZugriff)
        {
            // With no discounts nothing is written and no key is drawn, so EingefuegterSchluessel
            // stays unset.
            if (rabatte == null || !rabatte.Any())
            {
                return new FehlerObjekt();
            }
            // All rows share this one key and are told apart by their position number.
            var schluessel = new SchluesselGeneratorBasis(dbZugriff).HoleSchluesselFuer(parameter, _Zaehler);
            // posnr is incremented inside the projection, and ToList runs it once, so three
            // discounts get positions 1, 2 and 3 in list order.
            byte posnr = 0;
            var zeilen = rabatte.Select(x => new Prak
            {
                prak_mandant = parameter.Mandant,
                prak_key_prak = schluessel,
                prak_posnr = ++posnr,
                prak_key_agru = keyAgru,
                prak_bez = x.Bez,
                prak_rabatt = x.Rabatt,
                prak_additiv = x.Additiv,
                Status = ElementStatus.Neu
            }).ToList();
            var fehler = new DatenMapper<Prak>(dbZugriff).SpeichereListe(parameter, zeilen);
            // The key is reported only when saving returned no error.
            if (!fehler.HatFehler())
            {
                fehler.EingefuegterSchluessel = schluessel.ToString();
            }
            return fehler;
        }
    }
}
