/*
 * Exposes booking of InbPositions as a WCF service, with exception details included in faults and
 * ASP.NET compatibility allowed. Most operations forward to a collaborator: listing goes to the
 * position finder, booking and marking done go to the booker, and counting goes to the Imda
 * service. BucheFallsMoeglich adds logic of its own. For each position with an input string it
 * looks up the article, copies the article data into the position, skips incomplete positions and
 * books the rest, collecting the booked ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class InbPositionImplementation : ImplementationenBasis<InbPosition, IInbPositionMapper>, 
        IInbPositionService
    {
        private readonly IInbPositionErmittler _InbPositionErmittler;
        private readonly IInbPositionBucher _InbPositionBucher;
        private readonly IImdaService _ImdaImplementation;
        private readonly IInbArtikelSucher _ArtikelSucher;

        /// <summary>
        /// Mapper-only constructors set none of the collaborator fields, so the operations that
        /// forward to them need one of the longer constructors.
        /// </summary>
        public InbPositionImplementation(IInbPositionMapper mapper) : base(mapper)
        {
        }

        public InbPositionImplementation(IInbPositionMapper mapper, IDbSessionFactory sessionFactory) : base(mapper, sessionFactory)
        {
        }

        public InbPositionImplementation() : this(new ImdaImplementation(), new InbPositionMapper(), new DbSessionFactory(), 
            new InbPositionErmittler(), new InbPositionBucher(), new InbArtikelSucher()) {}
        
        public InbPositionImplementation(IImdaService imdaService, IInbPositionMapper mapper, IDbSessionFactory sessionFactory,
            IInbPositionErmittler inbPositionErmittler, IInbPositionBucher inbPositionBucher, IInbArtikelSucher artikelSucher)
            : base(mapper, sessionFactory) {
            _ImdaImplementation = imdaService;
            _InbPositionErmittler = inbPositionErmittler;
            _InbPositionBucher = inbPositionBucher;
            _ArtikelSucher = artikelSucher;
        }

        /// <summary>
        /// Leaves _ImdaImplementation unset, so HoleAnzahl needs the constructor above.
        /// </summary>
        public InbPositionImplementation(IInbPositionMapper mapper, 
            IInbPositionErmittler inbPositionErmittler, IInbPositionBucher inbPositionBucher, IInbArtikelSucher artikelSucher) 
            : base(mapper)
        {
            _InbPositionErmittler = inbPositionErmittler;
            _InbPositionBucher = inbPositionBucher;
            _ArtikelSucher = artikelSucher;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt Buche(ServerParameter serverParameter, InbPosition inbPosition)
        {
            return _InbPositionBucher.Buche(serverParameter, inbPosition);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public int HoleAnzahl(ServerParameter serverParameter)
        {
            return _ImdaImplementation.HoleAnzahl(serverParameter);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<List<InbPosition>> BucheFallsMoeglich(ServerParameter serverParameter, List<InbPosition> inbPositionen)
        {
            // Only the server parameter is checked; a null list makes the Where call below throw
            // ArgumentNullException.
            _PruefeServerParamter(serverParameter);
            var rueckgabeErgebnis = new Ergebnis<List<InbPosition>>
            {
                Inhalt = new List<InbPosition>()
            };
            // Positions with a blank kabp_eingabe are skipped without any note in the result.
            foreach (var inbPosition in inbPositionen.Where(inbPosition => 
                !string.IsNullOrWhiteSpace(inbPosition.kabp_eingabe)))
            {
                _Buche(serverParameter, inbPosition, rueckgabeErgebnis);
            }

            return rueckgabeErgebnis;
        }

        private void _Buche(ServerParameter serverParameter, InbPosition position, 
            Ergebnis<List<InbPosition>> rueckgabeErgebnis)
        {
            var suchArtikel = _ArtikelSucher.ErmittleArtikel(serverParameter, position.kabp_eingabe);
            // When no article is found, the position is left out of the result and no error is
            // recorded.
            if (suchArtikel == null) return;
            _TrageArtikeldatenInDiePositionEin(position, suchArtikel);
            // The article data is already written into the caller's position, even when the
            // position then turns out incomplete and is skipped.
            if (_PositionIstUnvollstaendig(position)) return;

            // Books through the public Buche, so each position gets its own transaction in the
            // booker.
            var fehlerObjekt = Buche(serverParameter, position);
            if (!fehlerObjekt.HatFehler())
            {
                rueckgabeErgebnis.Inhalt.Add(position);
                return;
            }
            // Each failure overwrites Fehler, so after the loop it holds only the errors of the
            // last failing position. The loop still continues with later positions, and Status
            // stays Fehler.
            rueckgabeErgebnis.Fehler = fehlerObjekt;
            rueckgabeErgebnis.Status = ErgebnisStatusEnum.Fehler;
        }

        private void _TrageArtikeldatenInDiePositionEin(InbPosition position, ArtikelSuche suchArtikel)
        {
            position.kabp_key_agru = suchArtikel.agru_key_agru;
            position.kabp_key_aaus = (byte) suchArtikel.aaus_key_aaus;
            position.kabp_pos_ref = (byte)suchArtikel.grps_pos_ref;
            position.kabp_groesse = suchArtikel.grps_groesse;
            position.kabp_anr = suchArtikel.agru_anr;
            // Memo and designation are kept when already filled. Otherwise they are taken from
            // agru_libez through KuerzeAuf, with 254 for the memo and 19 for the designation.
            if (string.IsNullOrEmpty(position.kabp_memo1))
            {
                position.kabp_memo1 = string.IsNullOrEmpty(suchArtikel.agru_libez) ?
                            string.Empty : suchArtikel.agru_libez.KuerzeAuf(254);
            }
            if (string.IsNullOrEmpty(position.kabp_bezeichnung))
            {
                position.kabp_bezeichnung = string.IsNullOrEmpty(suchArtikel.agru_libez) ?
                            string.Empty : suchArtikel.agru_libez.KuerzeAuf(19);
            }
        }

        private bool _PositionIstUnvollstaendig(InbPosition position)
        {
            // Complete means positive article, variant, branch and position keys, a non-blank
            // size, and a quantity that is set and nonzero. For example, a quantity of -2 passes,
            // while 0 or null marks the position incomplete, as does a kabp_key_fili of -1.
            if (position != null && 
                position.kabp_key_agru != null && 
                position.kabp_key_agru > 0 &&
                position.kabp_key_aaus > 0 && 
                position.kabp_key_fili > 0 &&
                position.kabp_pos_ref  > 0 && 
                !string.IsNullOrWhiteSpace(position.kabp_groesse) &&
                position.kabp_menge.HasValue &&
                position.kabp_menge != 0) return false;
            return true;
        }

        private void _PruefeServerParamter(ServerParameter serverParameter)
        {
            if (serverParameter == null) throw new ArgumentNullException("serverParameter");
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SetzeStatusAufErledigt(ServerParameter serverParameter, InbPosition inbPosition)
        {
            return _InbPositionBucher.SetzeStatusAufErledigt(serverParameter, inbPosition);
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public override ObservableCollection<InbPosition> HoleAlleFuerFilter(
            ServerParameter parameter, IList<Filterkriterium> filterkriterien)
        {
            return _InbPositionErmittler.HoleAlleFuer(parameter, filterkriterien);
        }
    }
}
