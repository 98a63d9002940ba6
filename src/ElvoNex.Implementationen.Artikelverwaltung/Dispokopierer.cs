/*
 * Copies the open dispositions of an article variant into a DispoPlus booking and books it.
 * KopiereFuer runs fixed steps over shared fields. It settles the order number, and if needed the
 * delivery date, in the caller's DispoInfo, then loads the open dispositions for the article and
 * variant whose dispo amount is above 0. The booking creator builds the booking from them, and it
 * goes to the DispoPlus service. Errors from booking are collected in the returned FehlerObjekt,
 * which stays empty when there was nothing to book.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Interfaces.Buchungen;
using Implementationen.Buchungen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class Dispokopierer : IDispokopierer
    {
        private readonly IAbesService _AbesImplementation;
        private readonly IDispoPlusService _DispoPlusImplementation;
        private readonly IDispoBuchungsErsteller _BuchungsErteller;
        private readonly IOffenenAuftragsErmittler _OffenenAuftragsErmittler;
        private readonly ILieferterminErmittler _LieferterminErmittler;

        private FehlerObjekt _Fehler;
        private ServerParameter _ServerParameter;
        private DispoInfo _DispoInfo;
        private IList<BuchungDispoPlus> _Buchungen;
        private int _KeyAgru;
        private Artikeldaten _Artikel;
        private IList<Abes> _OffeneDispos;

        /// <summary>
        /// The default constructor wires in the concrete implementations; the other constructor
        /// takes all five collaborators so they can be replaced.
        /// </summary>
        public Dispokopierer() : this(new AbesImplementation(), new DispoPlusImplementation(), new OffenenAuftragsErmittler(), new DispoBuchungsErsteller(), new LieferterminErmittler())
        {
        }

        public Dispokopierer(
            IAbesService abesImplementation, 
            IDispoPlusService dispoPlusImplementation, 
            IOffenenAuftragsErmittler offenenAuftragsErmittler, 
            IDispoBuchungsErsteller buchungsErteller, 
            ILieferterminErmittler lieferterminErmittler)
        {
            _BuchungsErteller = buchungsErteller;
            _AbesImplementation = abesImplementation;
            _DispoPlusImplementation = dispoPlusImplementation;
            _OffenenAuftragsErmittler = offenenAuftragsErmittler;
            _BuchungsErteller = buchungsErteller;
            _LieferterminErmittler = lieferterminErmittler;
        }

        /// <summary>
        /// Order matters: the order number and delivery date are written into dispoInfo before the
        /// booking is created, because the booking creator copies both from it. The passed
        /// dispoInfo is changed in place.
        /// </summary>
        public FehlerObjekt KopiereFuer(ServerParameter parameter, int keyAgru, Artikeldaten artikel, DispoInfo dispoInfo)
        {
            _Initialisiere(parameter, keyAgru, artikel, dispoInfo);

            _ErmittleBestellnummer();
            _ErmittleLiefertermin();

            _ErstelleBuchungen();
            _SpeichereBuchungen();

            return _Fehler;
        }

        private void _Initialisiere(ServerParameter parameter, int keyAgru, Artikeldaten artikel, DispoInfo dispoInfo)
        {
            _ServerParameter = parameter;
            _KeyAgru = keyAgru;
            _Artikel = artikel;
            _DispoInfo = dispoInfo;
            this._Fehler = new FehlerObjekt();
            // Reset so that bookings from an earlier call on the same instance are not booked
            // again when this call finds no open dispositions.
            _Buchungen = null;
        }

        private void _ErmittleBestellnummer()
        {
            // The service gets the article's supplier key and the current order number, and its
            // result always replaces BestellNummer.
            var bestellnummer = _OffenenAuftragsErmittler.ErmittleBestellnummerFuer(_ServerParameter, _Artikel.Grunddaten.agru_key_lief, _DispoInfo.BestellNummer);
            _DispoInfo.BestellNummer = bestellnummer;
        }

        private void _ErmittleLiefertermin()
        {
            // Only a delivery date earlier than DatumsHelper.MinDateTime is replaced by the next
            // delivery date for the article group key and variant; a date equal to or after it is
            // kept.
            if (_LiegtDieLieferterminVorDemMindestDatum() == false)
            {
                return;
            }

            _DispoInfo.Liefertermin = _LieferterminErmittler.ErmittleNaechstenLiefertermin(_ServerParameter, _KeyAgru, _Artikel.Ausfuehrung.aaus_key_aaus);
        }

        private bool _LiegtDieLieferterminVorDemMindestDatum()
        {
            return DateTime.Compare(_DispoInfo.Liefertermin, DatumsHelper.MinDateTime) < 0;
        }

        private void _ErstelleBuchungen()
        {
            _ErmittleOffeneDispos();

            if (_SindOffeneDisposVorhanden() == false)
            {
                return;
            }
            
            // Without open dispositions, _Buchungen stays null and _SpeichereBuchungen books
            // nothing.
            _Buchungen = _BuchungsErteller.ErstelleBuchung(_ServerParameter, _OffeneDispos, _Artikel, _DispoInfo);
        }

        private bool _SindOffeneDisposVorhanden()
        {
            return _OffeneDispos != null && _OffeneDispos.Any();
        }

        private void _ErmittleOffeneDispos()
        {
            _OffeneDispos = _AbesImplementation.HoleAlleFuerFilter(_ServerParameter, _ErstelleAbesFilter());
        }

        private IList<Filterkriterium> _ErstelleAbesFilter()
        {
            // The criteria compare abes_key_agru and abes_key_aaus with the current keys and
            // require abes_m_dispo to be greater than 0.
            return new List<Filterkriterium>()
            {
                new Filterkriterium
                    {
                        Filtertyp = Filtertyp.IntWert, Operator = Operator.Gleich, Tabellenfeld = "abes_key_agru", Wert = _KeyAgru
                    },

                 new Filterkriterium
                    {
                        Filtertyp = Filtertyp.IntWert, Operator = Operator.Gleich, Tabellenfeld = "abes_key_aaus", Wert = _Artikel.Ausfuehrung.aaus_key_aaus
                    },
                 new Filterkriterium
                    {
                        Filtertyp = Filtertyp.IntWert, Operator = Operator.GroesserAls, Tabellenfeld = "abes_m_dispo", Wert = 0
                    }
            };
        }

        private void _SpeichereBuchungen()
        {
            if (_SindBuchungenVorhanden() == false)
            {
                return;
            }

            // Errors returned by booking are added to the FehlerObjekt created in _Initialisiere,
            // which KopiereFuer returns.
            _Fehler.AddRange(_DispoPlusImplementation.Buche(_Buchungen));
        }

        private bool _SindBuchungenVorhanden()
        {
            return _Buchungen != null && _Buchungen.Any();
        }
    }
}
