/*
 * Loads and saves a PreisAenderungsMatrix list per ReduzierungsMatrixTyp, kept as a JSON string in
 * a macro entry. The form name and label are suffixed with the type name, for example
 * "ReduzierungsMatrixBestand" and "ListeBestand". Loading falls back to a single default range row
 * when nothing is stored. Failures are written to the log rather than thrown to the service
 * caller.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Tools;
using GlobaleDefinitionen;

namespace Implementationen
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ReduzierungsMatrixImplementation : IReduzierungsMatrixImplementation
    {
        #region private Schnittstellen field

        private const string _Formular = "ReduzierungsMatrix";
        private const string _Bezeichnung = "Liste";

        private readonly IMakroService _MakroService;
        private readonly IJsonSerialisierer _JsonSerialisierer;

        #endregion

        #region ctor

        /// <summary>
        /// The parameterless constructor is used by the service host and wires the concrete
        /// serializer and macro service. The second constructor lets callers inject their own.
        /// </summary>
        public ReduzierungsMatrixImplementation() : this(new JsonSerialisierer(), new MakroImplementation())
        {

        }

        public ReduzierungsMatrixImplementation(IJsonSerialisierer jsonSerialisierer, IMakroService makroService)
        {
            _JsonSerialisierer = jsonSerialisierer;
            _MakroService = makroService;
        }

        #endregion

        #region interface IReduzierungsMatrixImplementation

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public ObservableCollection<PreisAenderungsMatrix> LadeListe(ServerParameter serverParameter, ReduzierungsMatrixTyp typ)
        {
            string val = _MakroService.LadeMakroEintrag(serverParameter, _Formular + typ, _Bezeichnung + typ);
            // With no stored entry, the caller gets a one-row default list instead of an empty
            // collection.
            if (string.IsNullOrWhiteSpace(val))
            {
                return _ErstelleLeereListe(typ);
            }
            try
            {
                ObservableCollection<PreisAenderungsMatrix> mx = _JsonSerialisierer.DeSerialisiere<ObservableCollection<PreisAenderungsMatrix>>(val);
                // If the stored JSON deserialises to null, the default list is returned as well.
                return mx ?? _ErstelleLeereListe(typ);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, serverParameter.UserId, "ReduzierungsMatrixImplementation.LadeListe Typ:" + typ);
            }
            // This is reached only when deserialisation threw. In that case the caller receives
            // null instead of a list.
            return null;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeicherListe(ServerParameter parameter, ObservableCollection<PreisAenderungsMatrix> liste, ReduzierungsMatrixTyp typ)
        {
            // The error object is created before the attempt; when saving succeeds, it is returned
            // without an added Fehler.
            var retVal = new FehlerObjekt();
            try
            {
                string val = _JsonSerialisierer.Serialisiere(liste);
                _MakroService.AktualisiereMakroEintrag(parameter, _Formular + typ, _Bezeichnung + typ, val);
            }
            catch (Exception ex)
            {
                LogSchreiber.SchreibeException(ex, parameter.UserId, "ReduzierungsMatrixImplementation.SpeicherMatrixListe Typ:" + typ);
                // Serialisation or macro-update errors are logged with the user id and turned into
                // a user-facing message in the returned object.
                retVal.Fehlermeldungen.Add(new Fehler()
                {
                    Fehlermeldung = "Matrix-Liste konnte nicht gespeichert werden."
                });
            }
            return retVal;
        }

        #endregion

        private ObservableCollection<PreisAenderungsMatrix> _ErstelleLeereListe(ReduzierungsMatrixTyp typ)
        {
            // For the Bestand type, the default row spans 0 to 100. Every other type gets a range
            // of -999999.99 to 999999.99. All defaults carry a Reduzierung of 0.
            if (typ == ReduzierungsMatrixTyp.Bestand)
            {
                return new ObservableCollection<PreisAenderungsMatrix>
                {
                    new PreisAenderungsMatrix
                    {
                        Von =  0,
                        Bis = 100,
                        Reduzierung = 0,
                    }
                };
            }

            return new ObservableCollection<PreisAenderungsMatrix>
            {
                new PreisAenderungsMatrix
                {
                    Von =  -999999.99m,
                    Bis = 999999.99m,
                    Reduzierung = 0,
                }
            };
        }
    }
}
