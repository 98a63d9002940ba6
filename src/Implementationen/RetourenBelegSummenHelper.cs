/*
 * Computes the totals of a return document in one pass started by BerechneSummen, which stores the
 * document, resets every total and list, then runs its steps in a fixed order. The article step
 * writes per-article totals and the document's GesamtEkNetto back into the passed object. Later
 * steps group the articles by tax rate into MwStPositionen and MwStVersandkosten, or sum the
 * repair and two further cost fields. The last step adds these partial results into the overall
 * gross and tax sums, and each Netto property is derived on read as gross minus tax. Results stay
 * in the properties until the next call.
 */
using ElvoNex.Datenzugriff;

namespace Implementationen
{
    using System.Collections.Generic;
    using System.Linq;

    using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;

    using ElvoNex.GlobaleDefinitionen.Basis.Backend;

    using GlobaleDefinitionen;

    /// <summary>
    /// Berechnet die Summen eines Retourenbelegs.
    /// </summary>
    public class RetourenBelegSummenHelper : IRetourenBelegSummenHelper
    {
        #region Felder

        /// <summary>
        /// Berechnet Brutto - und Netto - Beträge
        /// </summary>
        protected readonly INettoBruttoBerechner _NettoBruttoBerechner;

        /// <summary>
        /// Document of the current BerechneSummen call; the private steps read its Artikel list
        /// from here instead of receiving it as a parameter, and it stays set after the call.
        /// </summary>
        private RetourenBeleg _Beleg;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Die GesamtRetourenSummeBrutto
        /// </summary>
        public decimal GesamtRetourenSummeBrutto { get; private set; }
        
        /// <summary>
        /// Die GesamtMwstRetourenSumme
        /// </summary>
        public decimal GesamtMwstRetourenSumme { get; private set; }

        /// <summary>
        /// Die GesamtRetourenSummeNetto ergibt sich aus GesamtRetourenSumme - GesamtMwstRetourenSumme
        /// </summary>
        public decimal GesamtRetourenSummeNetto => GesamtRetourenSummeBrutto - GesamtMwstRetourenSumme;
        
        /// <summary>/// Die Gesamtversandkostenbrutto./// </summary>
        public decimal GesamtVersandkostenBrutto { get; private set; }
        
        /// <summary>/// Die Gesamtmwstversandkosten./// </summary>
        public decimal GesamtMwstVersandkosten { get; private set; }

        /// <summary>
        /// Die GesamtversandkostenNetto ergibt sich aus GesamtversandkostenBrutto - GesamtMwstVersandkosten
        /// </summary>
        public decimal GesamtVersandkostenNetto => GesamtVersandkostenBrutto - GesamtMwstVersandkosten;
        
        /// <summary>/// Die Gesamtreparaturkostenbrutto./// </summary>
        public decimal GesamtReparaturkostenBrutto { get; private set; }
        
        /// <summary>/// Die Gesamtmwstreparaturkosten./// </summary>
        public decimal GesamtMwstReparaturkosten { get; private set; }

        /// <summary>
        /// Die GesamtreparaturkostenNetto ergibt sich aus GesamtreparaturkostenBrutto - GesamtMwstReparaturkosten
        /// </summary>
        public decimal GesamtReparaturkostenNetto => GesamtReparaturkostenBrutto - GesamtMwstReparaturkosten;

        /// <summary>/// Die Gesamtsonstiges1brutto./// </summary>
        public decimal GesamtSonstiges1Brutto { get; private set; }
        
        /// <summary>/// Die Gesamtmwstsonstiges1./// </summary>
        public decimal GesamtMwstSonstiges1 { get; private set; }

        /// <summary>
        /// Die GesamtsonstigesNetto ergibt sich aus GesamtsonstigesBrutto - GesamtMwstsonstiges
        /// </summary>
        public decimal GesamtSonstiges1Netto => GesamtSonstiges1Brutto - GesamtMwstSonstiges1;

        /// <summary>/// Die Gesamtsonstiges2brutto./// </summary>
        public decimal GesamtSonstiges2Brutto { get; private set; }
        
        /// <summary>/// Die Gesamtmwstsonstiges2./// </summary>
        public decimal GesamtMwstSonstiges2 { get; private set; }

        /// <summary>
        /// Die GesamtsonstigesNetto ergibt sich aus GesamtsonstigesBrutto - GesamtMwstsonstiges
        /// </summary>
        public decimal GesamtSonstiges2Netto => GesamtSonstiges2Brutto - GesamtMwstSonstiges2;

        /// <summary>
        /// Mwst - Positionen der Artikel
        /// </summary>
        public IList<MwStPosition> MwStPositionen { get; private set; }

        /// <summary>
        /// Mwst - Positionen der Versandkosten
        /// </summary>
        public IList<MwStPosition> MwStVersandkosten { get; private set; }

        #endregion

        #region Initialisierung

        /// <summary>
        /// Konstruktor
        /// </summary>
        public RetourenBelegSummenHelper()
            : this(new GlobaleDefinitionen.NettoBruttoBerechner())
        {
        }

        /// <summary>
        /// Initialisierung
        /// </summary>
        public RetourenBelegSummenHelper(INettoBruttoBerechner nettoBruttoBerechner)
        {
            // Any INettoBruttoBerechner can be injected, and the parameterless constructor uses
            // GlobaleDefinitionen.NettoBruttoBerechner; every gross/net conversion with rounding
            // in this class goes through this instance.
            _NettoBruttoBerechner = nettoBruttoBerechner;
        }

        #endregion

        #region BerechneSummen

        /// <summary>
        /// Berechnet anhand der übergebenen <paramref name="beleg"/> die Summen.
        /// </summary>
        /// <param name="beleg">Beleg für den die Summen berechnet werden sollen.</param>
        public void BerechneSummen(RetourenBeleg beleg)
        {
            // Stored first because _Initialisiere and _BerechneWerte take no arguments and read
            // the document from this field.
            _Beleg = beleg;

            // Resetting must come before the calculation: the lists are only appended to, so a
            // second call without it would mix positions of the previous document into the new
            // totals.
            _Initialisiere();
            _BerechneWerte();
        }

        /// <summary>
        /// Alle vom Helper verwendeten Summen und Listen initialisieren.
        /// </summary>
        private void _Initialisiere()
        {
            // Totals start at zero so that a call that throws part-way leaves defined values;
            // before the first BerechneSummen call the two lists are still null.
            GesamtRetourenSummeBrutto = 0.00m;
            GesamtMwstRetourenSumme = 0.00m;

            GesamtVersandkostenBrutto = 0.00m;
            GesamtMwstVersandkosten = 0.00m;

            GesamtReparaturkostenBrutto = 0.00m;
            GesamtMwstReparaturkosten = 0.00m;

            GesamtSonstiges1Brutto = 0.00m;
            GesamtMwstSonstiges1 = 0.00m;

            GesamtSonstiges2Brutto = 0.00m;
            GesamtMwstSonstiges2 = 0.00m;

            // New lists instead of clearing the old ones, so a list obtained from an earlier call
            // keeps its old positions.
            MwStPositionen = new List<MwStPosition>();
            MwStVersandkosten = new List<MwStPosition>();

        }

        /// <summary>
        /// Berechnung der einzelnen summen.
        /// </summary>
        private void _BerechneWerte()
        {
            //Brutto- & Netto Werte der Artikel, Mwst Positionen und Wert der Artikel ermitteln
            _BerechneGesamtwertDerArtikel();
            // Runs after the per-article step but does not use its stored results; it recomputes
            // the group sums from Menge and EkBrutto.
            _BerechneMwstPositionen();

            //Versand
            _BerechneMwstVersandkosten();

            //Reparatur
            _BerechneMwstReparaturkosten();

            //Sonstiges 1
            _BerechneMwstSonstiges1();

            //Sonstiges 2
            _BerechneMwstSonstiges2();

            // Must run last, since it adds up the lists and totals filled by the steps above.
            _BerechneGesamtRetourenSumme();
        }

        /// <summary>
        /// Fills GesamtNetto, GesamtBrutto and GesamtMwst on every article of the document,
        /// including articles with status Geloescht, and writes their net sum into GesamtEkNetto.
        /// </summary>
        private void _BerechneGesamtwertDerArtikel()
        {
            foreach (RetourenBelegartikel artikel in _Beleg.Artikel)
            {
                // Net line value is Menge times EkBrutto, e.g. Menge 3 and EkBrutto 4.50 give
                // 13.50.
                artikel.GesamtNetto = artikel.Menge * artikel.EkBrutto;
                // Gross is rounded per article at the article's own rate, and the tax taken as the
                // difference, so GesamtNetto plus GesamtMwst equals GesamtBrutto on every article.
                artikel.GesamtBrutto = _NettoBruttoBerechner.BerechneBruttoMitRundung(artikel.MwstProzent, artikel.GesamtNetto);
                artikel.GesamtMwst = artikel.GesamtBrutto - artikel.GesamtNetto;
            }

            // Sums all articles without a status filter, unlike the per-rate groups below, which
            // skip articles with status Geloescht.
            _Beleg.GesamtEkNetto = _Beleg.Artikel.Sum(p => p.GesamtNetto);
        }
        #endregion

        #region MwStPosition Artikel

        /// <summary>
        /// Creates one MwStPosition per distinct MwstProzent among the articles, in order of first
        /// appearance; e.g. articles at 19, 7 and 19 give two positions, 19 then 7.
        /// </summary>
        private void _BerechneMwstPositionen()
        {
            // gruppieren nach MwSt-Satz, dann je Gruppe Netto berechnen, runden, das dann mit Mwst-Satz rechnen und auch wieder runden
            foreach (IGrouping<decimal, RetourenBelegartikel> gruppierteMwstPosition in _Beleg.Artikel.GroupBy(p => p.MwstProzent))
            {
                // Rounding happens once on the group's net sum rather than per article, so a
                // group's tax can differ by cents from the sum of its articles' GesamtMwst values.
                MwStPosition position = new MwStPosition
                {
                    MwstSatz = gruppierteMwstPosition.Key,
                    Brutto = _BerechneGruppierteBruttoSumme(gruppierteMwstPosition),
                    Netto = _BerechneGruppierteNettoSumme(gruppierteMwstPosition)
                };

                // Tax is derived as a difference, e.g. Brutto 23.80 and Netto 20.00 give MwstWert
                // 3.80.
                position.MwstWert = position.Brutto - position.Netto;

                MwStPositionen.Add(position);
            }
        }

        /// <summary>
        /// Gross of a rate group: the group's net sum, converted with rounding at the group key as
        /// rate.
        /// </summary>
        private decimal _BerechneGruppierteBruttoSumme(IGrouping<decimal, RetourenBelegartikel> positionen)
        {
            decimal netto = _BerechneGruppierteNettoSumme(positionen);
            return _NettoBruttoBerechner.BerechneBruttoMitRundung(positionen.Key, netto);
        }

        /// <summary>
        /// Articles with status Geloescht are excluded, so a group whose articles are all deleted
        /// still yields a position, with Netto 0.
        /// </summary>
        private decimal _BerechneGruppierteNettoSumme(IEnumerable<RetourenBelegartikel> positionen)
            => positionen.Where(x => x.Status != ElementStatus.Geloescht).Sum(p => p.Menge * p.EkBrutto);

        #endregion

        #region MwStPosition Versandkosten

        /// <summary>
        /// Shipping costs are grouped by VersandkostenMwstProzent, which is read separately from
        /// the article rate; here the entered amounts are taken as gross and the net is derived,
        /// the opposite direction to the article positions.
        /// </summary>
        private void _BerechneMwstVersandkosten()
        {
            // gruppieren nach MwSt-Satz, dann je Gruppe Netto berechnen, runden, das dann mit Mwst-Satz rechnen und auch wieder runden
            foreach (IGrouping<decimal, RetourenBelegartikel> gruppierteMwstPosition in _Beleg.Artikel.GroupBy(p => p.VersandkostenMwstProzent))
            {
                MwStPosition position = new MwStPosition
                {
                    MwstSatz = gruppierteMwstPosition.Key,
                    Brutto = _BerechneGruppierteVersandkostenBruttoSumme(gruppierteMwstPosition),
                    Netto = _BerechneGruppierteVersandkostenNettoSumme(gruppierteMwstPosition)
                };

                position.MwstWert = position.Brutto - position.Netto;

                MwStVersandkosten.Add(position);
            }

            // Shipping totals are sums over the rate groups, so GesamtVersandkostenNetto equals
            // the sum of the rounded group nets.
            GesamtVersandkostenBrutto = MwStVersandkosten.Sum(p => p.Brutto);
            GesamtMwstVersandkosten = MwStVersandkosten.Sum(p => p.MwstWert);
        }

        /// <summary>
        /// Sums Versandkosten of all articles in the group, those with status Geloescht included.
        /// </summary>
        private decimal _BerechneGruppierteVersandkostenBruttoSumme(IEnumerable<RetourenBelegartikel> position)
            => position.Sum(p => p.Versandkosten);

        private decimal _BerechneGruppierteVersandkostenNettoSumme(IGrouping<decimal, RetourenBelegartikel> position)
        {
            decimal brutto = _BerechneGruppierteVersandkostenBruttoSumme(position);
            // Converts the group's gross to net with rounding at the group key as rate.
            return _NettoBruttoBerechner.BerechneNettoMitRundung(position.Key, brutto);
        }

        #endregion

        #region MwStReparaturkosten

        /// <summary>
        /// Repair costs of all articles are taxed at one rate, the KostenMwstProzent of the first
        /// article; First() throws InvalidOperationException when the document has no articles,
        /// which propagates out of BerechneSummen and leaves the later totals at zero.
        /// </summary>
        private void _BerechneMwstReparaturkosten()
        {
            GesamtReparaturkostenBrutto = _Beleg.Artikel.Sum(p => p.Reparatur);
            decimal netto = _NettoBruttoBerechner.BerechneNettoMitRundung(_Beleg.Artikel.First().KostenMwstProzent,
                                                                          GesamtReparaturkostenBrutto);
            // Tax is gross minus the rounded net, e.g. gross 11.90 and net 10.00 give 1.90.
            GesamtMwstReparaturkosten = GesamtReparaturkostenBrutto - netto;
        }

        #endregion

        #region MwStSonstiges1

        /// <summary>
        /// Same scheme as the repair costs, for Sonstiges1, at the first article's
        /// KostenMwstProzent.
        /// </summary>
        private void _BerechneMwstSonstiges1()
        {
            GesamtSonstiges1Brutto = _Beleg.Artikel.Sum(p => p.Sonstiges1);
            decimal netto = _NettoBruttoBerechner.BerechneNettoMitRundung(_Beleg.Artikel.First().KostenMwstProzent,
                                                                          GesamtSonstiges1Brutto);
            GesamtMwstSonstiges1 = GesamtSonstiges1Brutto - netto;
        }

        #endregion

        #region MwStSonstiges2

        /// <summary>
        /// Same scheme as the repair costs, for Sonstiges2, at the first article's
        /// KostenMwstProzent.
        /// </summary>
        private void _BerechneMwstSonstiges2()
        {
            GesamtSonstiges2Brutto = _Beleg.Artikel.Sum(p => p.Sonstiges2);
            decimal netto = _NettoBruttoBerechner.BerechneNettoMitRundung(_Beleg.Artikel.First().KostenMwstProzent,
                                                                          GesamtSonstiges2Brutto);
            GesamtMwstSonstiges2 = GesamtSonstiges2Brutto - netto;
        }

        #endregion

        private void _BerechneGesamtRetourenSumme()
        {
            // Gross total is the article positions plus shipping, repair and both Sonstiges
            // amounts; GesamtRetourenSummeNetto then follows as this value minus the tax total
            // below.
            GesamtRetourenSummeBrutto = MwStPositionen.Sum(x => x.Brutto)
            + GesamtVersandkostenBrutto
            + GesamtReparaturkostenBrutto
            + GesamtSonstiges1Brutto
            + GesamtSonstiges2Brutto;

            // Tax total adds the tax of the same five parts, so the overall net equals the sum of
            // the parts' nets.
            GesamtMwstRetourenSumme = MwStPositionen.Sum(x => x.MwstWert)
                                      + GesamtMwstVersandkosten + GesamtMwstReparaturkosten + GesamtMwstSonstiges1 + GesamtMwstSonstiges2;
        }
    }
}
