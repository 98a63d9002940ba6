/*
 * A WCF service that reads and saves supplier purchase conditions, held as Akek entries. Reading
 * fetches the rebate calculation from the Akek service. If the list contains a rebate-key-15 entry
 * tied to neither an order number nor an article group, the code may look up the condition-group
 * percentage from the Kond service. The extender then adds condition-group entries, and the
 * entries are marked unchanged. Saving writes the extra rebates and re-reads the conditions. Only
 * when the order rebates changed for a real order number does it run the order-conditions updater
 * and read again. Both public operations log every exception and return either an empty list or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Buchungen;
using GlobaleDefinitionen;

namespace Implementationen
{
	[ServiceBehavior(IncludeExceptionDetailInFaults = true)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public class LieferantenEkKonditionsImplementation : ILieferantenEkKonditionsService
	{
		#region Felder

		#region Private Felder

		private readonly IAkekService _AkekService;
		private readonly IAuftragsKonditionenAktualisierer _KonditionenAktualisierer;
		private readonly IEinkaufsKonditionenErweiterer _EinkaufsKonditionenErweiterer;
		private readonly IKondService _KondService;

		#endregion

		#endregion

		#region Konstruktor

		#region Öffentlicher Konstruktor

		/// <summary>
		/// The default constructor creates the concrete services. The second constructor lets
		/// callers inject all four.
		/// </summary>
		public LieferantenEkKonditionsImplementation()
			: this(new AkekImplementation(), new AuftragsKonditionenAktualisierer(),
				new EinkaufsKonditionenErweiterer(), new KondImplementation())
		{

		}

		public LieferantenEkKonditionsImplementation(IAkekService akekService,
			IAuftragsKonditionenAktualisierer konditionenAktualisierer,
			IEinkaufsKonditionenErweiterer einkaufsKonditionenErweiterer,
			IKondService kondService)
		{
			_AkekService = akekService;
			_KonditionenAktualisierer = konditionenAktualisierer;
			_EinkaufsKonditionenErweiterer = einkaufsKonditionenErweiterer;
			_KondService = kondService;
		}

		#endregion

		#endregion

		#region Methoden

		#region Öffentliche Methoden

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ErweiterteRabattParameter HoleKonditionenFuer(ServerParameter parameter,
			KonditionFilterParameter filterParameter)
		{
			try
			{
				return _HoleKonditionenFuer(parameter, filterParameter);
			}
			catch (Exception ex)
			{
				LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
				// On failure, callers get a result whose AkekListe is empty but not null.
				return new ErweiterteRabattParameter() { AkekListe = new List<Akek>() };
			}
		}

		private ErweiterteRabattParameter _HoleKonditionenFuer(ServerParameter parameter,
			KonditionFilterParameter filterParameter)
		{
			ErweiterteRabattParameter erweiterteRabattParameter = _ErmittleEinkaufskonditionenAus(parameter,
				filterParameter);

			if (_WirdKonditionsgruppeBenutzt(erweiterteRabattParameter))
			{
				return _ErweitereEinkaufskonditionen(parameter, filterParameter, erweiterteRabattParameter);
			}

			return erweiterteRabattParameter;
		}

		private ErweiterteRabattParameter _ErmittleEinkaufskonditionenAus(ServerParameter parameter,
			KonditionFilterParameter filterParameter)
		{
			return _AkekService.HoleRabattkalkulationFuer(parameter, filterParameter);
		}

		private Boolean _WirdKonditionsgruppeBenutzt(ErweiterteRabattParameter erweiterteRabattParameter)
		{
			// True when any entry has rebate key 15 with both akek_bestnr and akek_key_agru null.
			// For example, an entry with raba 15, bestnr null and agru 42 does not count.
			return erweiterteRabattParameter.AkekListe.Any(x =>
				x.akek_key_raba == 15 && x.akek_bestnr == null && x.akek_key_agru == null);
		}

		private ErweiterteRabattParameter _ErweitereEinkaufskonditionen(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			// The steps run in a fixed order. The percentage is written into filterParameter
			// before the extender receives it. The status reset runs last, so it also covers
			// entries the extender has added.
			_TrageRabattFuerKonditionsgruppeEin(parameter, filterParameter, erweiterteRabattParameter);
			_ErweitereEinkaufskonditionenUmDieKonditionsgruppen(parameter, filterParameter, erweiterteRabattParameter);
			_SetzeStatusDerKonditionsgruppenAufUnveraendert(erweiterteRabattParameter.AkekListe);

			return erweiterteRabattParameter;
		}

		private void _TrageRabattFuerKonditionsgruppeEin(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			if (!_MussKonditionsgruppeAngepasstWerden(parameter, filterParameter, erweiterteRabattParameter))
			{
				return;
			}

			_TrageRabattProzentwertEin(parameter, filterParameter, erweiterteRabattParameter);
		}

		private bool _MussKonditionsgruppeAngepasstWerden(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			// The percentage is only looked up for a valid article group that has no rebate-key-15
			// entry of its own. For example, KeyAgru 42 with an entry (raba 15, agru 42) already
			// in the list skips the lookup.
			return _IstDerArtikelGueltig(filterParameter) &&
				!_IstKondtionengruppenDesArtikelsVorhanden(filterParameter, erweiterteRabattParameter);
		}

		private Boolean _IstDerArtikelGueltig(KonditionFilterParameter filterParameter)
		{
			// Article group keys of zero or less count as invalid, so the percentage lookup is
			// skipped for them.
			return filterParameter.KeyAgru > 0;
		}

		private Boolean _IstKondtionengruppenDesArtikelsVorhanden(KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			return erweiterteRabattParameter.AkekListe.Any(x =>
				x.akek_key_raba == 15 && x.akek_key_agru == filterParameter.KeyAgru);
		}

		private void _TrageRabattProzentwertEin(ServerParameter parameter, KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			// This builds a single equality filter on kond_key_kond against the requested
			// condition group.
			List<Filterkriterium> filterKond = Filterkriterium.FilterkriterienFuer(Filtertyp.UndExpression,
				Operator.Gleich, "kond_key_kond", filterParameter.KeyKonditionsgruppe);
			var konditionsgruppen = _KondService.HoleAlleFuerFilter(parameter, filterKond);

			// A null or empty result leaves KonditionsgruppenProzent as it was.
			if (konditionsgruppen == null || !konditionsgruppen.Any())
			{
				return;
			}

			// Only the first match is used. Its kond_rabatt is written into the caller's
			// filterParameter, which the extender receives next.
			Kond aktuelleKondition = konditionsgruppen.First();
			filterParameter.KonditionsgruppenProzent = aktuelleKondition.kond_rabatt;
		}

		private void _ErweitereEinkaufskonditionenUmDieKonditionsgruppen(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteRabattParameter erweiterteRabattParameter)
		{
			_EinkaufsKonditionenErweiterer.ErweitereUmKonditionsgruppen(parameter, filterParameter,
				erweiterteRabattParameter.AkekListe);
		}

		private void _SetzeStatusDerKonditionsgruppenAufUnveraendert(List<Akek> akekListe)
		{
			// Every entry except empty placeholders is set to Unveraendert, including those loaded
			// from the Akek service. The returned list therefore carries no Neu or Veraendert
			// states.
			akekListe.ForEach(x =>
			{
				if (x.Status != ElementStatus.LeereElement)
				{
					x.Status = ElementStatus.Unveraendert;
				}
			});
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ErweiterteRabattParameter SpeichereKonditionen(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteZusatzrabatte zusatzrabatte)
		{
			try
			{
				return _SpeichereKonditionen(parameter, filterParameter, zusatzrabatte);
			}
			catch (Exception ex)
			{
				LogSchreiber.SchreibeException(ex, parameter == null ? String.Empty : parameter.UserId, "IPOS");
				// Unlike HoleKonditionenFuer, a failure here returns null, so callers must handle
				// a null result.
				return null;
			}
		}

		private ErweiterteRabattParameter _SpeichereKonditionen(ServerParameter parameter,
			KonditionFilterParameter filterParameter,
			ErweiterteZusatzrabatte zusatzrabatte)
		{
			FehlerObjekt fehlerObjekt = _AkekService.SpeichereZusatzrabatte(parameter, filterParameter.KeyLief,
				filterParameter.KeyAgru, filterParameter.BestellNr, zusatzrabatte);

			// A missing or failing save result stops the method before anything is re-read.
			if (fehlerObjekt == null || fehlerObjekt.HatFehler())
			{
				return null;
			}

			// These freshly read conditions are returned directly, or else passed to the updater.
			ErweiterteRabattParameter aktualisierteKonditionen = _AkekService.HoleRabattkalkulationFuer(parameter,
				filterParameter);

			if (_AuftragsrabattWurdeNichtGeaendert(filterParameter))
			{
				return aktualisierteKonditionen;
			}

			// The updater receives the Akek service before Aktualisiere is called. Its errors are
			// merged into the result of the rebate save.
			_KonditionenAktualisierer.InitialisiereService(_AkekService);
			fehlerObjekt.AddRange(_KonditionenAktualisierer.Aktualisiere(parameter, filterParameter,
				aktualisierteKonditionen));

			if (fehlerObjekt.HatFehler())
			{
				// The combined errors are logged as a warning and null is returned, even though
				// the extra rebates were already saved.
				LogSchreiber.SchreibeLogEintrag(LogLevel.Warning, "Fehler beim Speichern der Konditionen: " + fehlerObjekt, parameter.UserId, "IPOS", null);
				return null;
			}

			// The conditions are read a third time so that the result includes the updater's
			// changes.
			return _AkekService.HoleRabattkalkulationFuer(parameter, filterParameter);
		}

		private static bool _AuftragsrabattWurdeNichtGeaendert(KonditionFilterParameter filterParameter)
		{
			// The update is skipped when BestellNr is 0 or AuftragsrabatteGeaendert is false. For
			// example, BestellNr 0 with the flag set to true still skips it.
			return filterParameter.BestellNr == 0 || !filterParameter.AuftragsrabatteGeaendert;
		}

		#endregion

		#endregion
	}
}
