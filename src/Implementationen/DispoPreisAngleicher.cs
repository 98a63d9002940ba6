/*
 * Recalculates the prices of one article's open order positions and books the change once per
 * BestNr/LfdNr pair. PassePreisAnFuer checks the input and may first fetch a discount key. It then
 * collects the distinct pairs and, for each pair, fills a booking parameter with EK and VK values
 * looked up from the article's prices before passing it to the dispo change executor. Every
 * intermediate value sits in instance fields that each call overwrites, so one instance must not
 * serve two calls at once. Errors from all bookings end up in the one returned FehlerObjekt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Datenzugriff;
using Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
    public class DispoPreisAngleicher : IDispoPreisAngleicher
    {
        private readonly IAusfuehrerDispoAenderung _AusfuehrerDispoAenderung;
        private readonly IArtikelpreise _Artikelpreise;
        private readonly IRabattschluesselErmittler _RabattschluesselErmittler;
        /// <summary>
        /// Collects the errors of the current call. It is replaced at the start of each
        /// PassePreisAnFuer and handed back to the caller.
        /// </summary>
        private FehlerObjekt _Fehler;
        private ServerParameter _ServerParameter;
        private Artikel _Artikel;
        private PreisPosition _AktuellerPreis;
        private IList<OffeneArtikelAuftragsPosition> _OffeneAuftragsPositionen;
        private IEnumerable<AuftragPositionsSchluessel> _SchluesselListe;
        private BuchungsparameterDispoAenderung _BuchungsParameter;
        /// <summary>
        /// Discount key given to every booking position. It stays null when the article has no
        /// discount list and is reset per call, so a key from an earlier article never carries
        /// over.
        /// </summary>
        private int? _KeyPrak;

        public DispoPreisAngleicher()
            : this(
                new AusfuehrerDispoAenderung(),
                new Artikelpreise(),
                new RabattschluesselErmittler())
        {
        }

        public DispoPreisAngleicher(
            IAusfuehrerDispoAenderung ausfuehrerDispoAenderung,
            IArtikelpreise artikelpreise,
            IRabattschluesselErmittler rabattschluesselErmittler)
        {
            _AusfuehrerDispoAenderung = ausfuehrerDispoAenderung;
            _Artikelpreise = artikelpreise;
            _RabattschluesselErmittler = rabattschluesselErmittler;
        }

        /// <summary>
        /// Passes the database access to the executor and the discount key finder. The price lookup
        /// gets none and works only on the prices set at the start of each call.
        /// </summary>
        public void InitialisiereDispoPreisAktualisierer(IDbZugriff dbZugriff)
        {
            _AusfuehrerDispoAenderung.InitialisiereAusfuehrer(dbZugriff);
            _RabattschluesselErmittler.InitialisiereRabattschluesselErmittler(dbZugriff);
        }

        /// <summary>
        /// Throws for a missing server parameter or an incomplete article. With no open positions
        /// it returns an empty error object and books nothing; otherwise it returns the errors of
        /// the key lookup and of every booking.
        /// </summary>
        public FehlerObjekt PassePreisAnFuer(ServerParameter serverParameter, Artikel artikel, IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            _PruefeParameter(serverParameter, artikel);
            _InitialisiereFehlerObjekt();

            if (!_PruefeAuftragsPositionen(offeneAuftragsPositionen))
                return _Fehler;

            _FuehrePreisAenderungenDurch();

            return _Fehler;
        }

        private void _PruefeParameter(ServerParameter serverParameter, Artikel artikel)
        {
            if (serverParameter == null)
                throw new ArgumentNullException("serverParameter");

            if (artikel == null
                || artikel.Grunddaten == null
                || artikel.Ausfuehrung == null
                || artikel.Preise == null
                || !artikel.Preise.Any())
                throw new ArgumentException("artikel");

            _ServerParameter = serverParameter;
            _Artikel = artikel;
            // The price lookup has to see this article's prices before any position price is
            // determined.
            _Artikelpreise.Preise = _Artikel.Preise;
            _KeyPrak = null;
        }

        private void _InitialisiereFehlerObjekt()
        {
            _Fehler = new FehlerObjekt();
        }

        private bool _PruefeAuftragsPositionen(IList<OffeneArtikelAuftragsPosition> offeneAuftragsPositionen)
        {
            if (offeneAuftragsPositionen == null || !offeneAuftragsPositionen.Any())
                return false;

            _OffeneAuftragsPositionen = offeneAuftragsPositionen;

            return true;
        }

        private void _FuehrePreisAenderungenDurch()
        {
            // A failed discount key lookup ends the call before any booking, so no position is
            // changed.
            _ErmittleRabattschluessel();
            if (_Fehler.HatFehler())
                return;

            _ErmittleListeMitAuftragPositionsSchluesseln();

            _AendereDiePreiseFuerAllePositionen();
        }

        private void _ErmittleRabattschluessel()
        {
            if (!_MussDerRabattschluesselErmitteltWerden())
                return;

            var fehler = _RabattschluesselErmittler.ErmittleRabattschluesselFuer(_ServerParameter, _Artikel.Grunddaten.agru_key_agru,
                _Artikel.Artikelpreise.RabattListe);

            // The finder's errors are copied into the call's error object, and _KeyPrak keeps its
            // null value.
            if (fehler.HatFehler() || string.IsNullOrEmpty(fehler.EingefuegterSchluessel))
            {
                _Fehler.AddRange(fehler);
                return;
            }

            // The key comes back as text and is parsed to int; a non-numeric value makes int.Parse
            // throw.
            _KeyPrak = int.Parse(fehler.EingefuegterSchluessel);
        }

        private bool _MussDerRabattschluesselErmitteltWerden()
        {
            return _Artikel.Artikelpreise.RabattListe != null && _Artikel.Artikelpreise.RabattListe.Any();
        }

        private void _ErmittleListeMitAuftragPositionsSchluesseln()
        {
            // Distinct drops repeated BestNr/LfdNr pairs as far as the equality of
            // AuftragPositionsSchluessel reaches. For example, with value equality the positions
            // (100,1), (100,1) and (100,2) give two bookings.
            _SchluesselListe = _OffeneAuftragsPositionen
                .Select(x => new AuftragPositionsSchluessel{BestNr = x.BestNr, LfdNr = x.LfdNr})
                .Distinct()
                .ToList();
        }

        private void _AendereDiePreiseFuerAllePositionen()
        {
            // One booking per key. A failing booking adds its errors, and the loop goes on with
            // the next key.
            foreach (var buchung in _SchluesselListe)
            {
                _ErstelleParameter(buchung);

                _FuegePositionenHinzu(buchung);

                // This has to run after the positions are added, because the currency is read from
                // the price of the last position handled for this key.
                _FuegeDieWaehrungHinzu();

                _SpeichereDieAenderung();
            }
        }

        private void _ErstelleParameter(AuftragPositionsSchluessel buchung)
        {
            _BuchungsParameter = new BuchungsparameterDispoAenderung
            {
                BestNr = buchung.BestNr,
                KeyAgru = _Artikel.Grunddaten.agru_key_agru,
                KeyAaus = _Artikel.Ausfuehrung.aaus_key_aaus,
                LfdNr = (int)buchung.LfdNr,
                Positionen = new List<BuchungsparameterDispoAenderungPosition>()
            };
        }

        private void _FuegePositionenHinzu(AuftragPositionsSchluessel buchung)
        {
            // Every open position with the same BestNr and LfdNr goes into the same booking
            // parameter, one entry per KeyFili/PosRef.
            foreach (var position in _OffeneAuftragsPositionen.Where(x => x.BestNr == buchung.BestNr && x.LfdNr == buchung.LfdNr))
            {
                _ErstelleParameterpositionen(position);
            }
        }

        private void _ErstelleParameterpositionen(OffeneArtikelAuftragsPosition position)
        {
            // Kept in a field so that _FuegeDieWaehrungHinzu can read the currency of the last
            // price looked up.
            _AktuellerPreis = _Artikelpreise.ErmittleArtikelpreisFuer(position.KeyFili, position.PosRef);

            // Missing EK and VK values become 0, and a missing exchange rate becomes 1, so a
            // neutral rate is booked instead of zero. EkKosten is passed through as it is, null
            // included.
            _BuchungsParameter.Positionen.Add(new BuchungsparameterDispoAenderungPosition
            {
                KeyFili = position.KeyFili,
                PosRef = position.PosRef,
                EkLief = _AktuellerPreis.Ek.arek_ek_lief ?? 0,
                Kurs = _AktuellerPreis.Ek.arek_kurs ?? 1,
                EkNetto = _AktuellerPreis.Ek.arek_netto ?? 0,
                EkBrutto = _AktuellerPreis.Ek.arek_brutto ?? 0,
                EkKosten = _AktuellerPreis.Ek.arek_kosten,
                VkSollBrutto = _AktuellerPreis.Vk.arvk_vk_soll ?? 0,
                KeyPrak = _KeyPrak
            });
        }

        private void _FuegeDieWaehrungHinzu()
        {
            _BuchungsParameter.Waehrung = _AktuellerPreis.Ek.arek_ek_waer;
        }

        private void _SpeichereDieAenderung()
        {
            // Only the booking errors of the result are kept; they are appended to the errors of
            // earlier keys.
            _Fehler.AddRange(_AusfuehrerDispoAenderung.Execute(_ServerParameter, _BuchungsParameter).Buchungsfehler);
        }
    }
}
