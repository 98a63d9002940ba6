/*
 * Serves return positions prefilled with per-user default values, and lets clients save and list
 * those defaults. A new return is built empty, the default loader writes stored defaults into it,
 * and then staff, branch, VAT rates and shipping costs are looked up through the injected services
 * and filled in. Store and warehouse returns follow the same path and differ only in control key
 * and return type. If that path throws, the error is logged and a bare empty return is sent back
 * instead. Default lists merge stored values with values read from a fresh Rvwp object, and a
 * stored value wins over a read value with the same name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System.Linq.Expressions;

namespace Implementationen
{
	public class RetoureImplementationMitStandardwerten : RetourePositionImplementation, IRetoureServiceMitStandardwerten
	{
		private readonly IStandardwerteSpeichern<RetourePosition> _StandardwerteSpeichern;
		private readonly IStandardwerteLaden<RetourePosition> _StandardwerteLaden;
		private readonly IPersService _PersService;
		private readonly IFiliService _FiliService;
		private readonly IMwstService _MwstService;
		private readonly IRevaService _RevaService;

		/// <summary>
		/// Wires concrete service implementations and leaves the base class to its own
		/// parameterless constructor.
		/// </summary>
		public RetoureImplementationMitStandardwerten()
			: this(
				new StandardwerteSpeichern<RetourePosition>(),
				new StandardwerteLaden<RetourePosition>(),
				new PersImplementation(),
				new FiliImplementation(),
				new MwstImplementation(),
				new RevaImplementation())
		{ }

		public RetoureImplementationMitStandardwerten(
			IStandardwerteSpeichern<RetourePosition> standardwerteSpeichern,
			IStandardwerteLaden<RetourePosition> standardwerteLaden,
			IPersService persService,
			IFiliService filiService,
			IMwstService mwstService,
			IRevaService revaService)
			{
				_StandardwerteSpeichern = standardwerteSpeichern;
				_StandardwerteLaden = standardwerteLaden;
				_PersService = persService;
				_FiliService = filiService;
				_MwstService = mwstService;
				_RevaService = revaService;
			}

		/// <summary>
		/// Same as the constructor above, but hands the mapper and session factory to the base
		/// class.
		/// </summary>
		public RetoureImplementationMitStandardwerten(
			IRetourePositionMapper mapper,
			IDbSessionFactory sessionFactory,
			IStandardwerteSpeichern<RetourePosition> standardwerteSpeichern,
			IStandardwerteLaden<RetourePosition> standardwerteLaden,
			IPersService persService,
			IFiliService filiService,
			IMwstService mwstService,
			IRevaService revaService) : base(mapper, sessionFactory)
			{
				_StandardwerteSpeichern = standardwerteSpeichern;
				_StandardwerteLaden = standardwerteLaden;
				_PersService = persService;
				_FiliService = filiService;
				_MwstService = mwstService;
				_RevaService = revaService;
			}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereStandardwerte(List<Standardwert> standardWerte, ServerParameter parameter)
		{
			return _StandardwerteSpeichern.SpeichereStandardwerte(parameter, standardWerte);
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public RetourePosition HoleRetoureMitStandardwerten(ServerParameter parameter)
		{
			try
			{
				var leereRetoure = _LadeRetoureMitStandardWerten(parameter, "RetourenVerwaltungControl");
				// Return type 0 is set after loading, so a stored default can never change it.
				leereRetoure.rvwp_retourenart = (short) 0;
				return leereRetoure;
			}
			catch (Exception ex)
			{
				// The fallback below is only reached when loading throws.
				LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
			}
			return _ErstelleLeereRetoure(parameter);
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public RetourePosition HoleLagerRetoureMitStandardwerten(ServerParameter parameter)
		{
			try
			{
				var leereRetoure = _LadeRetoureMitStandardWerten(parameter, "LagerRetourenVerwaltungControl");
				// Warehouse returns get return type 1, again set after defaults are applied.
				leereRetoure.rvwp_retourenart = (short) 1;
				return leereRetoure;
			}
			catch (Exception ex)
			{
				LogSchreiber.SchreibeException(ex, parameter.UserId, "IPOS");
			}
			// Falls back to an empty return that already carries return type 1.
			return _ErstelleLeereLagerRetoure(parameter);
		}

		private RetourePosition _ErstelleLeereLagerRetoure(ServerParameter parameter)
		{
			var retoure = _ErstelleLeereRetoure(parameter);
			retoure.rvwp_retourenart = (short) 1;
			return retoure;
		}

		private RetourePosition _ErstelleLeereRetoure(ServerParameter parameter)
		{
			// Key 0 with status Neu marks an unsaved record. All dates are now, and text fields
			// start as empty strings rather than null.
			var retoure = new RetourePosition
				{
					Status = ElementStatus.Neu,
					rvwp_key_rvwp = 0,
					rvwp_kaufdatum = DateTime.Now,
					rvwp_anlageeditor = parameter.Editor,
					rvwp_anlagedatum = DateTime.Now,
					rvwp_editdat = DateTime.Now,
					rvwp_bonnr = string.Empty,
					rvwp_ruecksendenummer = string.Empty
				};
			return retoure;
		}

		private RetourePosition _LadeRetoureMitStandardWerten(ServerParameter parameter, string controlKonstante)
		{
			RetourePosition retoure = _ErstelleLeereRetoure(parameter);

			// The identity expression makes the extra task target the return object itself rather
			// than a property of it.
			Expression<Func<RetourePosition, object>> ausdruck = x => x;

			var extraTask =
				new SetzeStandardWerteInObjekt<RetourePosition>(ausdruck);
			
			_StandardwerteLaden.SubTasks.Add(
				extraTask);

			// Defaults must be applied before the lookups below, because the lookups read
			// rvwp_key_pers, rvwp_key_fili and rvwp_reva, which defaults may have set.
			_StandardwerteLaden.LadeStandardwerte(parameter, _AlleStandardwerteFuerDenBenutzer(parameter), retoure, controlKonstante);
			_TragePersonalEin(parameter, retoure);
			_TrageFilialeEin(parameter, retoure);
			_TrageKostenMwstProz(parameter, retoure);
			_TrageVersandkostenMwstProz(parameter, retoure);
			return retoure;
		}

		private void _TragePersonalEin(ServerParameter parameter, RetourePosition retoure)
		{
			// A key of 0 or below means no staff member is chosen, and the staff display fields
			// are left as they are.
			if (retoure.rvwp_key_pers <= 0)
			{
				return;
			}
			var personal = _PersService.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
				{
					Filterkriterium.FilterkriteriumFuer(
						Filtertyp.Text, Operator.Gleich, "pers_key_pers", retoure.rvwp_key_pers)
				});
			// Only the first match is used. With no match, the fields are cleared to an empty
			// string and 0.
			if (personal.HatElemente())
			{
				retoure.pers_kurz = personal[0].pers_kurz;
				retoure.pers_pers = personal[0].pers_pers;
			}
			else
			{
				retoure.pers_kurz = string.Empty;
				retoure.pers_pers = 0;
			}
		}

		private void _TrageFilialeEin(ServerParameter parameter, RetourePosition retoure)
		{
			// A key of 0 or below means no branch is chosen, and the branch fields stay untouched.
			if (retoure.rvwp_key_fili <= 0)
			{
				return;
			}
			var personal = _FiliService.HoleAlleFuerFilter(parameter, new List<Filterkriterium>
				{
					Filterkriterium.FilterkriteriumFuer(
						Filtertyp.Text, Operator.Gleich, "fili_key_fili", retoure.rvwp_key_fili)
				});
			// The first matching branch supplies the short name and number. Otherwise the fields
			// are reset to an empty string and 0.
			if (personal.HatElemente())
			{
				retoure.fili_kurz = personal[0].fili_kurz;
				retoure.fili_fili = personal[0].fili_fili;
			}
			else
			{
				retoure.fili_kurz = string.Empty;
				retoure.fili_fili = 0;
			}
		}

		private void _TrageKostenMwstProz(ServerParameter parameter, RetourePosition retoure)
		{
			// Looks up the VAT record for type code 1. A null result leaves rvwp_kosten_mwst_proz
			// unchanged.
			var kostenMwst = _MwstService.HoleFuerMandantUndMwkzTyp(parameter, (short) 1);
			if (kostenMwst == null)
			{
				return;
			}
			retoure.rvwp_kosten_mwst_proz = kostenMwst.mwst_proz;
		}

		private void _TrageVersandkostenMwstProz(ServerParameter parameter, RetourePosition retoure)
		{
			var versandart = _RevaService.LadeVersandart(parameter, retoure.rvwp_reva);
			if (versandart == null)
			{
				return;
			}
			// The shipping cost is copied before the VAT lookup, so it stays set even when no VAT
			// record is found.
			retoure.rvwp_versandkosten = versandart.reva_revk;
			var versandMwst = _MwstService.HoleFuerMandantUndMwkzTyp(parameter, versandart.reva_key_mwkz);
			if (versandMwst == null)
			{
				return;
			}
			retoure.rvwp_versandkosten_mwst_proz = versandMwst.mwst_proz;
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<Standardwert> LadeStandardwerte(ServerParameter parameter)
		{
			ObservableCollection<Standardwert> standardWerteInDb = _StandardwerteLaden.LadeStandardwerte(
				parameter, _AlleStandardwerteFuerDenBenutzer(parameter));

			var standardwerteOhneEbene = _StandardwerteWennNochNichtsGespeichertWurde(parameter);
			// Drops computed defaults whose name already has a stored value. For example, with
			// stored "Filiale" and computed "Filiale" and "Personal", only "Personal" remains
			// here.
			standardwerteOhneEbene.RemoveAll(
				x => standardWerteInDb.FirstOrDefault(y => y.stand_bez == x.stand_bez) != null);

			// Stored values come first, followed by the remaining computed ones.
			IEnumerable<Standardwert> alleStandardWerte = standardWerteInDb.Union(standardwerteOhneEbene);
			return new ObservableCollection<Standardwert>(alleStandardWerte);
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public ObservableCollection<Standardwert> LadeUrsprungswerteDerStandardwerte(ServerParameter parameter)
		{
			// Ignores the database and returns only the values read from a new Rvwp object.
			var standardwerteOhneEbene = _StandardwerteWennNochNichtsGespeichertWurde(parameter);
			return new ObservableCollection<Standardwert>(standardwerteOhneEbene);
		}

		private IList<Filterkriterium> _AlleStandardwerteFuerDenBenutzer(ServerParameter serverParameter)
		{
			// Matches stored defaults for the fixed control name whose editor is either the global
			// default editor or the caller. The two editors are joined with a comma for the
			// SelectIn operator.
			return new List<Filterkriterium>
				{
					Filterkriterium.FilterkriteriumFuer<Standardwert>(
                            Filtertyp.Text, Operator.Gleich, s => s.stand_control, "RetourenVerwaltungControl"),
					Filterkriterium.FilterkriteriumFuer<Standardwert>(
						Filtertyp.Text, Operator.SelectIn, s => s.stand_editor,
						String.Format("{0},{1}", Konstanten.DefaultEditor, serverParameter.Editor))
				};
		}

		private List<Standardwert> _StandardwerteWennNochNichtsGespeichertWurde(ServerParameter parameter)
		{
			var standardwerte = new List<Standardwert>();
			var leseStandardwerten = new LeseStandardWerteAusObjekt();
			// Fills the list with values read from a freshly constructed Rvwp under the return
			// control name.
			leseStandardwerten.Ausfuehren(parameter, new Rvwp(), standardwerte, "RetourenVerwaltungControl");
			return standardwerte.ToList();
		}
	}
}
