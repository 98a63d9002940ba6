/*
 * Saves a new return document as an Rvwb header record in one database transaction and then
 * updates each of its article positions through the Rvwp service. SpeichereNeuenReport opens the
 * transaction. Its callback resets the return number, binds this implementation, the Rvwp service
 * and the key generator to the transaction's database access, draws a new key, maps and saves the
 * header, and touches the positions only if the save succeeded. SetzeStatusLieferant raises
 * supplier status outside that flow. Failures come back as FehlerObjekt values instead of
 * exceptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class RvwbImplementation : ImplementationenBasis<GlobaleDefinitionen.Rvwb, IRvwbMapper>, IRvwbService
    {
        private readonly IRvwpService _RvwpService;
        private readonly ISchluesselGenerator _SchluesselGenerator;
        /// <summary>
        /// Key drawn for the return being saved; _ErmittleNeueRetourennummer sets it and
        /// _ErstelleNeuenRvwbAus reads it, so within one call they must run in that order.
        /// </summary>
        private int _RetourenNr;

        /// <summary>
        /// Wires the concrete mapper, the rvwb key generator and a new Rvwp implementation.
        /// </summary>
        public RvwbImplementation()
            : this(new RvwbMapper(), new RvwbSchluesselGenerator(), new RvwpImplementation())
        {
        }

        public RvwbImplementation(IRvwbMapper mapper, ISchluesselGenerator schluesselGenerator, IRvwpService rvwpService)
            : base(mapper)
        {
            _RvwpService = rvwpService;
            _SchluesselGenerator = schluesselGenerator;
        }

        public RvwbImplementation(IRvwbMapper mapper, IDbSessionFactory sessionFactory, ISchluesselGenerator schluesselGenerator, IRvwpService rvwpService)
            : base(mapper, sessionFactory)
        {
            _RvwpService = rvwpService;
            _SchluesselGenerator = schluesselGenerator;
        }

        [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
        public FehlerObjekt SpeichereNeuenReport(ServerParameter parameter, RetourenBeleg beleg)
        {
            try
            {
                // Callback capturet internen Zustand. Daher immer wieder erzeugen.
                return DbSession.FuehreInTransaktionAus(dbZugriff => _SpeichereNeuenReport(parameter, beleg, dbZugriff));
            }
            catch (Exception e)
            {
                // Exceptions escaping the transaction, including a missing beleg.Kopf.Adre during
                // mapping, are logged under the user id (empty when parameter is null) and
                // reported as a generic system error.
                LogSchreiber.SchreibeException(e, parameter == null ? String.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SystemEnumBaueExceptionMessage);
            }
        }

        protected FehlerObjekt _SpeichereNeuenReport(ServerParameter parameter, RetourenBeleg beleg, IDbZugriff dbZugriff)
        {
            // Clears the number left over from an earlier call on this instance, so a failed key
            // draw leaves 0 rather than a stale value.
            _InitialisiereRetourenNr();
            // Must precede the key draw and the save, because the generator and the Rvwp service
            // work through the transaction's database access.
            _InitialisiereServiceMit(dbZugriff);
            _ErmittleNeueRetourennummer(parameter, beleg);

            FehlerObjekt fehler = _SpeichereRetourenBeleg(parameter, beleg);
            // Positions are updated only after the header was saved without error; otherwise the
            // header's error is returned as is.
            return fehler.HatFehler() ? fehler : _AktualisiereNeuenRetourenNachDemDrucken(parameter, beleg);
        }

        private void _InitialisiereRetourenNr()
        {
            _RetourenNr = 0;
        }

        private FehlerObjekt _SpeichereRetourenBeleg(ServerParameter parameter, RetourenBeleg beleg)
        {
            // Mapping runs outside the try below, so its exceptions reach the caller's handler
            // instead of the one logging this method's name.
            GlobaleDefinitionen.Rvwb rvwb = _ErstelleNeuenRvwbAus(parameter, beleg);

            try
            {
                return Speichere(parameter, rvwb);
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, parameter == null ? String.Empty : parameter.UserId, "RvwbImplementation : _SpeichereRetourenBeleg");
                return new FehlerObjekt(FehlerNummer.SystemEnumBaueExceptionMessage);
            }
        }

        private FehlerObjekt _AktualisiereNeuenRetourenNachDemDrucken(ServerParameter parameter, RetourenBeleg beleg)
        {
            try
            {
                foreach (RetourenBelegartikel artikel in beleg.Artikel)
                {
                    // Never lowers the status: 1 becomes 3, 5 stays 5. The first failing position
                    // stops the loop and its error is returned, with earlier positions already
                    // sent.
                    artikel.StatusLieferant = Math.Max(artikel.StatusLieferant, (byte)3);
                    artikel.LetzteAenderung = DatumsBereitsteller.Jetzt();
                    FehlerObjekt fehlerObjekt = _RvwpService.AktualisiereRetoureNachDemDrucken(parameter, artikel.KeyRvwp,
                        beleg.Retourennummer, artikel.RetourenPosNr, artikel.StatusLieferant);
                    if (fehlerObjekt.HatFehler())
                    {
                        return fehlerObjekt;
                    }
                }
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, parameter == null ? String.Empty : parameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SystemEnumBaueExceptionMessage);
            }

            return new FehlerObjekt();
        }

        private void _InitialisiereServiceMit(IDbZugriff dbZugriff)
        {
            InitialisiereImplementation(dbZugriff);
            _RvwpService.InitialisiereImplementation(dbZugriff);
            _SchluesselGenerator.InitialisiereSchluesselGenerator(dbZugriff);
        }

        private void _ErmittleNeueRetourennummer(ServerParameter parameter, RetourenBeleg beleg)
        {
            _RetourenNr = _SchluesselGenerator.HoleSchluesselFuer(parameter);
            // Invariant culture keeps the text form of the number independent of the server's
            // culture settings.
            beleg.Retourennummer = _RetourenNr.ToString(CultureInfo.InvariantCulture);
        }

        private Rvwb _ErstelleNeuenRvwbAus(ServerParameter parameter, RetourenBeleg beleg)
        {
            var rvwb = new GlobaleDefinitionen.Rvwb();

            rvwb.Status = ElementStatus.Neu;
            // Header key and return number come from the same drawn value, e.g. key 4711 and
            // number "4711".
            rvwb.rvwb_key_rvwb = _RetourenNr;
            rvwb.rvwb_mandant = parameter.Mandant;
            rvwb.rvwb_retourenart = beleg.Retourenart;
            rvwb.rvwb_druckdatum = DatumsBereitsteller.Jetzt();
            rvwb.rvwb_druckart = (byte)beleg.Druckart;
            rvwb.rvwb_key_lief = beleg.KeyLief;
            // Requires beleg.Kopf and its Adre to be set; a null here throws.
            rvwb.rvwb_lief_ansart = beleg.Kopf.Adre.adre_ansart;
            rvwb.rvwb_key_absender = beleg.KeyAbsender;
            rvwb.rvwb_filialweise = beleg.FilialweiseDrucken;
            rvwb.rvwb_retourennummer = beleg.Retourennummer;

            rvwb.rvwb_editor = parameter.Editor;
            // Edit date and print date each read the clock separately, so they can differ
            // slightly.
            rvwb.rvwb_editdat = DatumsBereitsteller.Jetzt();

            return rvwb;
        }

        public FehlerObjekt SetzeStatusLieferant(ServerParameter serverParameter, RetourenBeleg beleg, Byte status)
        {
            try
            {
                foreach (RetourenBelegartikel artikel in beleg.Artikel)
                {
                    // Only articles at or below the target are touched, so the Max always yields
                    // status. With target 4, status 2 becomes 4, status 4 is written again, and
                    // status 6 is skipped.
                    if (artikel.StatusLieferant <= status)
                    {
                        artikel.StatusLieferant = Math.Max(artikel.StatusLieferant, status);
                        artikel.LetzteAenderung = DatumsBereitsteller.Jetzt();
                        FehlerObjekt fehlerObjekt = _RvwpService.SetzeStatusLieferant(serverParameter, artikel.KeyRvwp, artikel.StatusLieferant);
                        if (fehlerObjekt.HatFehler())
                        {
                            return fehlerObjekt;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogSchreiber.SchreibeException(e, serverParameter == null ? String.Empty : serverParameter.UserId, "IPOS");
                return new FehlerObjekt(FehlerNummer.SystemEnumBaueExceptionMessage);
            }
            return new FehlerObjekt();
        }
    }

    /// <summary>
    /// Key generator for the header records; differs from RvwpSchluesselGenerator only in the
    /// string passed to the base.
    /// </summary>
    public class RvwbSchluesselGenerator : SchluesselGenerator
    {
        public RvwbSchluesselGenerator()
            : base("rvwb")
        {
        }
    }

    public class RvwpSchluesselGenerator : SchluesselGenerator
    {
        public RvwpSchluesselGenerator()
            : base("rvwp")
        {
        }
    }
}
