/*
 * Builds an eight-week series of article figures for one article. It fixes a period from the start
 * of the week seven weeks back up to now, creates one entry per week, fills in the We and Vk
 * values fetched from the period service, and attaches the list to the article. SetzeWerteIn runs
 * these steps in a fixed order because each step reads state set by the one before: first the
 * period in _Von and _Bis, then the week entries in _KennzahlenListe.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Implementationen;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelKennzahlenBerechner8Wochen : ArtikelKennzahlenBerechner, IArtikelKennzahlenBerechnerZeitraum
    {
        #region Felder

        /// <summary>
        /// Source of the raw values for the period; the one-argument constructor supplies a
        /// KennzahlenWerteZeitraumImplementation.
        /// </summary>
        private readonly IKennzahlenWerteZeitraumService _KennzahlenWerteZeitraumService;
        /// <summary>
        /// Replaced by a new collection on every SetzeWerteIn call, so a list already handed to an
        /// earlier article is not changed by later calls.
        /// </summary>
        private ObservableCollection<KennzahlenWerteZeitraum> _KennzahlenListe;

        /// <summary>
        /// Period bounds set by _ErmittleDenZeitraum; they are read when the week entries are built
        /// and when the service is queried.
        /// </summary>
        private DateTime _Von;
        private DateTime _Bis;

        #endregion


        public ArtikelKennzahlenBerechner8Wochen(IList<string> feldnamen )
            : this(feldnamen, new KennzahlenWerteZeitraumImplementation())
        {
        }

        public ArtikelKennzahlenBerechner8Wochen(IList<string> feldnamen, IKennzahlenWerteZeitraumService kennzahlenWerteZeitraumService)
        {
            _KennzahlenWerteZeitraumService = kennzahlenWerteZeitraumService;
            _Feldnamen = feldnamen;
        }

        public void SetzeWerteIn(ServerParameter serverParameter, Artikeldaten artikel)
        {
            _ErmittleDenZeitraum();
            _InitialisiereKennzahlenListe();
            _AktualisiereKennzahlenListe(serverParameter, artikel);
            _TrageKennzahlenInDenArtikelEin(artikel);
        }

        /// <summary>
        /// The lower bound is aligned to a week start while the upper bound is the current moment,
        /// so the period spans seven full weeks plus the running one. For example, on a Wednesday
        /// with weeks starting Monday, _Von is the Monday 49 days before this week's Monday.
        /// </summary>
        private void _ErmittleDenZeitraum()
        {
            var ersterTagDerAktuellenWoche = _ErmittleDenErstenTagDerAktuellenWoche();

            // heute ist der letzte tag!
            _Bis = DatumsBereitsteller.Jetzt();

            // 49 tage (= 7 wochen) abziehen
            _Von = ersterTagDerAktuellenWoche.AddDays(-49);
        }

        /// <summary>
        /// Steps back from today to the culture's first day of the week; adding 7 before the modulo
        /// keeps the offset in 0..6. Example: today is Sunday (0) and weeks start Monday (1), so (0
        /// - 1 + 7) % 7 = 6 and the result is the Monday six days earlier; on a Monday the offset
        /// is 0 and the result is today.
        /// </summary>
        private DateTime _ErmittleDenErstenTagDerAktuellenWoche()
        {
            var ersterTagDerWoche = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var heute = DatumsBereitsteller.Jetzt();
            var tageSeitWochenbeginn = ((int)heute.DayOfWeek - (int)ersterTagDerWoche + 7) % 7;
            return heute.AddDays(-tageSeitWochenbeginn);
        }

        private void _InitialisiereKennzahlenListe()
        {
            _KennzahlenListe = new ObservableCollection<KennzahlenWerteZeitraum>();

            var datum = _Von;
            // Eight entries, one per week from _Von onward; each call returns the date seven days
            // later, which becomes the date for the next entry.
            for (var i = 0; i < 8; i++)
            {
                datum = _FuegeElementInKennzahlenListe(datum);
            }
        }

        private DateTime _FuegeElementInKennzahlenListe(DateTime datum)
        {
            // Only Jahr, Monat and Woche are set here; Vk and We stay as constructed until
            // _TrageMengenEin finds a matching week.
            _KennzahlenListe.Add(new KennzahlenWerteZeitraum
            {
                Jahr = datum.Year,
                Monat = datum.Month,
                Woche = _BerechneWochenNummer(datum),
            });

            return datum.AddDays(7);
        }

        /// <summary>
        /// Uses the current culture's week rule and first weekday. A result above 52 becomes 1 when
        /// the date one week later yields week 2, so a year-end week counted as 53 that runs into
        /// the next year's first week is numbered 1; otherwise 53 is kept.
        /// </summary>
        private static int _BerechneWochenNummer(DateTime datum)
        {
            var ci = CultureInfo.CurrentCulture;
            var weekOfYear = ci.Calendar.GetWeekOfYear(datum, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
            if (weekOfYear > 52)
            {
                var datumWeitererWoche = datum.AddDays(7);
                var weekOfYear2 = ci.Calendar.GetWeekOfYear(datumWeitererWoche, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
                if (weekOfYear2 == 2)
                {
                    weekOfYear = 1;
                }
            }
            return weekOfYear;
        }


        private void _AktualisiereKennzahlenListe(ServerParameter serverParameter, Artikeldaten artikel)
        {
            var erstellteKennzahlen = _HoleKennzahlenFuerDenErmitteltenZeitraum(serverParameter, artikel);
            // With a null or empty result the eight entries keep only their Jahr, Monat and Woche
            // data.
            if (erstellteKennzahlen != null && erstellteKennzahlen.Count > 0)
            {
                _FuegeErmittelteWerteEin(erstellteKennzahlen);
            }
        }

        private IList<KennzahlenWerteZeitraum> _HoleKennzahlenFuerDenErmitteltenZeitraum(ServerParameter serverParameter, Artikeldaten artikel)
        {
            // The cast requires the argument to be an Artikel; any other Artikeldaten type makes
            // it throw InvalidCastException.
            return _KennzahlenWerteZeitraumService.HoleKennzahlenFuerTageOderWochen(serverParameter, ((Artikel)artikel).Grunddaten.agru_key_agru, _Von, _Bis);
        }

        private void _FuegeErmittelteWerteEin(IList<KennzahlenWerteZeitraum> kennzahlen)
        {
            var werte = _GruppiereNachWochen(kennzahlen);
            foreach (var we in werte)
            {
                _TrageMengenEin(we);
            }
        }

        /// <summary>
        /// Sums We and Vk per week number only; year and month are not part of the key and are not
        /// copied into the result.
        /// </summary>
        private static IEnumerable<KennzahlenWerteZeitraum> _GruppiereNachWochen(IList<KennzahlenWerteZeitraum> kennzahlen)
        {
            return from e in kennzahlen
                   group e by e.Woche into g
                   select new KennzahlenWerteZeitraum
                   {
                       Woche = g.Key,
                       We = g.Sum(x => x.We),
                       Vk = g.Sum(y => y.Vk),
                   };
        }

        private void _TrageMengenEin(KennzahlenWerteZeitraum kennzahlenWerteZeitraum)
        {
            // Matches by week number alone; a summed group whose week is not among the eight
            // entries is dropped.
            var werte = _KennzahlenListe.FirstOrDefault(x => x.Woche == kennzahlenWerteZeitraum.Woche);
            if (werte == null) return;

            werte.Vk = kennzahlenWerteZeitraum.Vk;
            werte.We = kennzahlenWerteZeitraum.We;
        }

        private void _TrageKennzahlenInDenArtikelEin(Artikeldaten artikel)
        {
            // Assigns the collection instance itself rather than a copy of its entries.
            artikel.Kennzahlen.Kennzahlen8Wochen = _KennzahlenListe;
        }
    }
}
