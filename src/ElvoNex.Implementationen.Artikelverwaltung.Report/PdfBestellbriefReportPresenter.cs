/*
 * Builds a supplier-order letter as a PDF for mailing. It turns one LieferantenBestellung and the
 * print options into serialized report parameters and passes them to an injected report generator.
 * The public method validates its input and copies the options into fields, and the private
 * helpers then read those fields instead of taking arguments. _ErstelleBestellDruckParameter
 * builds a BestellParameter, _WandleBestellDruckParameterInDictionaryListe turns it into
 * dictionaries of JSON strings, _ErmittleBelegeParameterListe serializes each dictionary again,
 * and _ErmittelTrdxDateiname picks the report template. Every failure, including a thrown
 * exception, comes back as a failed Ergebnis instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Fabriken;
using GlobaleDefinitionen.Reports;
using ElvoNex.Resourcen;
using ElvoNex.Tools;
using Implementationen;


namespace ElvoNex.Implementationen.Artikelverwaltung.Report
{
    public class PdfBestellbriefReportPresenter: IPdfBestellbriefReportPresenter
    {
        private readonly IReportErzeugerService _BestellbriefReportErzeuger;
        private readonly IOptiService _OptiService;
        private readonly IJsonSerialisierer _JsonSerialisierer;
        /// <summary>
        /// Set by ErstellePdfReportFuerBestellbriefInByteArray on each call and read by the private
        /// helpers, so these fields hold only the values of the most recent call.
        /// </summary>
        private LieferantenBestellung _LieferantenBestellung;
        private ServerParameter _ServerParameter;

        // aktuelle Einstellungen bestellbrief
        private bool _BestellbriefDrucken;
        private bool _FilialweiseDrucken;
        private bool _SortierungFilialeArtikel;
        private bool _MitFilialAdresse;

        /// <summary>
        /// The report generator comes from the ReportsFabrik as the Belegtexte-capable order-report
        /// service, and the other two dependencies are created directly.
        /// </summary>
        public PdfBestellbriefReportPresenter() : this(ReportsFabrik.Invoke().Erzeuge<ILieferantenbestellungReportMitBelegtexteErzeugerService>(), new OptiImplementation(), new JsonSerialisierer())
        {
        }

        public PdfBestellbriefReportPresenter(IReportErzeugerService bestellbriefReportErzeuger, IOptiService optiService, IJsonSerialisierer jsonSerialisierer)
        {
            _BestellbriefReportErzeuger = bestellbriefReportErzeuger;
            _OptiService = optiService;
            _JsonSerialisierer = jsonSerialisierer;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public Ergebnis<ReportParameterMailversand> ErstellePdfReportFuerBestellbriefInByteArray(ServerParameter serverParameter, LieferantenBestellung lieferantenBestellung, bool filialweiseDrucken, bool sortierungFilialeArtikel, bool mitFilialAdresse, Mkto mkto)
        {
            if (serverParameter == null)
            {
                return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["ServerParameterNichtGesetzt"]));
            }

            if (lieferantenBestellung == null)
            {
                return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeinePositionenAusgewaehlt"]));
            }

            // The options must be stored before the try block because _HoleBestellDruckParameter
            // and _ErmittelTrdxDateiname read them from the fields; _BestellbriefDrucken is set to
            // true on every call.
            _BestellbriefDrucken = true;
            _FilialweiseDrucken = filialweiseDrucken;
            _SortierungFilialeArtikel = sortierungFilialeArtikel;

            _ServerParameter = serverParameter;
            _LieferantenBestellung = lieferantenBestellung;
            _MitFilialAdresse = mitFilialAdresse;

            try
            {
                var holeBestellDruckParameter = _HoleBestellDruckParameter();
                if (holeBestellDruckParameter.Fehlerhaft())
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(holeBestellDruckParameter.Fehler);
                }

                var druckParameter = holeBestellDruckParameter.Inhalt;
                if (druckParameter == null || !druckParameter.Any())
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                var belegeParameter = _ErmittleBelegeParameterListe(druckParameter);
                // A list whose first entry is null is rejected in the same way as an empty list.
                if (belegeParameter == null || !belegeParameter.Any() || belegeParameter.FirstOrDefault() == null)
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(new FehlerObjekt(StaticsResourcen.Resourcen["KeineDruckparameterVorhanden"]));
                }

                var trdxDateiname = _ErmittelTrdxDateiname();
                var returnErgebnis = _BestellbriefReportErzeuger.ErzeugePdfAusTrdxFuerMailversand(serverParameter, belegeParameter, trdxDateiname, mkto);

                // If the generator returns null, or a failure without its own error, the
                // DruckHatKeinErgebnisGeliefert message is used, so the caller always gets an
                // error object.
                if (returnErgebnis == null || !returnErgebnis.Erfolgreich())
                {
                    return Ergebnis<ReportParameterMailversand>.Fehlschlag(returnErgebnis != null && returnErgebnis.Fehler != null? returnErgebnis.Fehler : new FehlerObjekt(StaticsResourcen.Resourcen["DruckHatKeinErgebnisGeliefert"]));
                }

                return Ergebnis<ReportParameterMailversand>.Erfolg(returnErgebnis.Inhalt);
            }
            catch (Exception ex)
            {
                // Any exception from the helpers or the generator becomes an UnerwarteterFehler
                // that carries only the exception message.
                return Ergebnis<ReportParameterMailversand>.UnerwarteterFehler(new FehlerObjekt(ex.Message));
            }
        }

        private List<string> _ErmittleBelegeParameterListe(IEnumerable<Dictionary<string, string>> druckParameter)
        {
            // Each dictionary is serialized as a whole, so one Beleg parameter is JSON whose two
            // values are themselves JSON strings, nested one level deep.
            return druckParameter.Select(parameter => { return _JsonSerialisierer.Serialisiere(parameter); }).ToList();
        }

        private Ergebnis<List<Dictionary<string, string>>> _HoleBestellDruckParameter()
        {
           var bestellParameter = _ErstelleBestellDruckParameter();
            // A null result means the order number was 0, and an empty number list is rejected
            // too; both cases yield the literal "Kein Druckparameter!" instead of a resource text.
            if (bestellParameter == null || (bestellParameter.BestellNr != null && !bestellParameter.BestellNr.Any()))
            {
                return Ergebnis<List<Dictionary<string, string>>>.Fehlschlag("Kein Druckparameter!");
            }

            var bestellDruckParameterList = _WandleBestellDruckParameterInDictionaryListe(bestellParameter);
            // The whole list is rejected if any entry has an empty serialized ServerParameter or
            // BestellParameter, so the generator never receives a half-filled entry.
            return bestellDruckParameterList.Any(dictionary =>
                (dictionary.ContainsKey("ServerParameter") && string.IsNullOrEmpty(dictionary["ServerParameter"]))
                || (dictionary.ContainsKey("BestellParameter") && string.IsNullOrEmpty(dictionary["BestellParameter"]))) 
                ? Ergebnis<List<Dictionary<string, string>>>.Fehlschlag("Kein Druckparameter!") 
                : Ergebnis<List<Dictionary<string, string>>>.Erfolg(bestellDruckParameterList);
        }

        private List<Dictionary<string, string>> _WandleBestellDruckParameterInDictionaryListe(BestellParameter bestellParameter)
        {
            var dictionaryList = new List<Dictionary<string, string>>();
            // A parameter with several order numbers is split into one entry per number. Each
            // entry carries a single-element BestellNr list and the same number as
            // invariant-culture text. With the one number from _ErstelleBestellDruckParameter, for
            // example 1234, the result is one dictionary whose BestellNrListeAlsString is "1234".
            foreach (var bestellNr in bestellParameter.BestellNr)
            {
                var parameter = new BestellParameter
                {
                    DruckBestellBrief = bestellParameter.DruckBestellBrief,
                    Gruppierung = bestellParameter.Gruppierung,
                    Sortierung = bestellParameter.Sortierung,
                    BestellNr = new List<int>() { bestellNr },
                    BestellNrListeAlsString = bestellNr.ToString(CultureInfo.InvariantCulture),
                    BestellbriefMitFilialadressen = bestellParameter.BestellbriefMitFilialadressen
                };
            
                dictionaryList.Add(new Dictionary<string, string> { {"ServerParameter", _JsonSerialisierer.Serialisiere(_ServerParameter)}, {"BestellParameter", _JsonSerialisierer.Serialisiere(parameter)} });
            }
            return dictionaryList;
        }

        private BestellParameter _ErstelleBestellDruckParameter()
        {
            // An order number of 0 counts as missing, and the caller turns the null into a
            // failure.
            if(_LieferantenBestellung.bkop_bestnr == 0)
                return null;

            var bestellParameter = new BestellParameter
            {
                BestellNr = new List<int> { _LieferantenBestellung.bkop_bestnr },
                DruckBestellBrief = _BestellbriefDrucken,
                BestellbriefMitFilialadressen = _MitFilialAdresse
            };

            // The grouping depends on both flags. Both true gives FILIALENWEISE, only
            // _SortierungFilialeArtikel gives ARTIKELWEISE, and _SortierungFilialeArtikel false
            // always gives GESAMT, so filialweiseDrucken alone has no effect.
            if (_SortierungFilialeArtikel && _FilialweiseDrucken)
            {
                bestellParameter.Gruppierung = BestellBriefGruppierung.FILIALENWEISE;
            }
            else if ( _SortierungFilialeArtikel)
            {
                bestellParameter.Gruppierung = BestellBriefGruppierung.ARTIKELWEISE;
            }
            else
            {
                bestellParameter.Gruppierung = BestellBriefGruppierung.GESAMT;
            }

            return bestellParameter;
        }

        private string _ErmittelTrdxDateiname()
        {
            // The Selviro template takes precedence, and in that case the option is not read at
            // all.
            if (_ServerParameter.IposSelviro)
            {
                return "BestellBrief_Selviro.trdx";
            }

            // Otherwise option 9154 decides: false selects BestellBrief.trdx, and any other result
            // selects BestellBrief_bel.trdx.
            var optiBelegtexte = _OptiService.HoleBoolWert(_ServerParameter, 9154);
            return optiBelegtexte == false ? "BestellBrief.trdx" : "BestellBrief_bel.trdx";
        }
    }
}
