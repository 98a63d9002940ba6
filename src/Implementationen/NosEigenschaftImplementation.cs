/*
 * Saves NosEigenschaft entries for item variants, each identified by agru_key_agru and
 * aaus_key_aaus. SpeichereListe builds an attr filter from the list and loads the matching attr
 * records. It then updates their noei_eigenschaft or appends new records, and saves the whole attr
 * list in one call. SpeichereNosAktiv instead sets the NOS-active flag for each variant through
 * the Aaus service. The private steps share per-call state in instance fields that
 * _PruefeParameter fills, so it must run first. Errors are collected in one FehlerObjekt rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using ElvoNex;
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class NosEigenschaftImplementation : ImplementationenBasis<NosEigenschaft, INosEigenschaftMapper>, INosEigenschaftService
	{
		#region Felder

		#region Private Felder

		private readonly IAausService _AausImplementation;
		private readonly IAttrService _AttrImplementation;

		/// <summary>
		/// Per-call state: _PruefeParameter sets the list and the parameter, each public method
		/// creates a fresh _FehlerObjekt, and only SpeichereListe fills the filter and the attr
		/// list.
		/// </summary>
		private IList<NosEigenschaft> _NosEigenschaftsliste;
		private ServerParameter _ServerParameter;
		private Filterkriterium _AttrFilter;
		private ObservableCollection<Attr> _AttrListe;
		private FehlerObjekt _FehlerObjekt;

		#endregion

		#endregion

		#region Konstruktor

		#region Öffentliche Konstruktoren

		/// <summary>
		/// The default constructor uses NosEigenschaftMapper and creates its own Attr and Aaus
		/// services.
		/// </summary>
		public NosEigenschaftImplementation()
			: this(new NosEigenschaftMapper(), new AttrImplementation(), new AausImplementation())
		{
		}

		public NosEigenschaftImplementation(INosEigenschaftMapper mapper, IAttrService attrImplementation,
			IAausService aausImplementation)
			: base(mapper)
		{
			_AttrImplementation = attrImplementation;
			_AausImplementation = aausImplementation;
		}

		public NosEigenschaftImplementation(INosEigenschaftMapper mapper, IDbSessionFactory sessionFactory,
			IAttrService attrImplementation, IAausService aausImplementation)
			: base(mapper, sessionFactory)
		{
			_AttrImplementation = attrImplementation;
			_AausImplementation = aausImplementation;
		}

		#endregion

		#endregion

		#region Methoden

		#region Öffentliche Methoden

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public override FehlerObjekt SpeichereListe(ServerParameter parameter, IList<NosEigenschaft> liste)
		{
			// Null arguments throw ArgumentNullException before any error object exists, so they
			// are not converted into a FehlerObjekt.
			_PruefeParameter(parameter, liste);
			_FehlerObjekt = new FehlerObjekt();

			_ErstelleAtttrFilter();
			_HoleAttrListe();

			// Stops when loading failed, because _AttrListe was then not assigned by this call.
			if (_FehlerObjekt.HatFehler())
			{
				return _FehlerObjekt;
			}

			_AktualisiereUndErgaenzeAttrSaetze();
			_SpeichereAttr();

			return _FehlerObjekt;
		}

		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public FehlerObjekt SpeichereNosAktiv(ServerParameter parameter, IList<NosEigenschaft> liste)
		{
			_PruefeParameter(parameter, liste);
			_FehlerObjekt = new FehlerObjekt();
			
			_AktualisiereAausSaetze();

			return _FehlerObjekt;
		}

		#endregion

		#region Private Methoden

		private void _SpeichereAttr()
		{
			try
			{
				// Changed and new records go out together, each carrying the Status set in
				// _AktualisiereUndErgaenzeAttrSaetze.
				FehlerObjekt fehlerObjekt = _AttrImplementation.SpeichereListe(_ServerParameter, _AttrListe.ToList());

				if (fehlerObjekt != null && fehlerObjekt.HatFehler())
				{
					_FehlerObjekt.AddRange(fehlerObjekt);
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and only a generic message is added to the collected
				// errors.
				LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
				_FehlerObjekt.Add("Fehler beim Speichern der Attrsätze!");
			}
		}

		private void _AktualisiereAausSaetze()
		{
			try
			{
				// One call is made per entry. Reported errors are collected and the loop goes on,
				// but an exception skips all remaining entries.
				foreach (NosEigenschaft nosEigenschaft in _NosEigenschaftsliste)
				{
					FehlerObjekt fehlerObjekt = _AausImplementation.SetzeNosAktivStatusFuer(_ServerParameter,
						nosEigenschaft.agru_key_agru, nosEigenschaft.aaus_key_aaus, nosEigenschaft.aaus_NOS_Aktiv);

					if (fehlerObjekt != null && fehlerObjekt.HatFehler())
					{
						_FehlerObjekt.AddRange(fehlerObjekt);
					}
				}
			}
			catch (Exception ex)
			{
				LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
				_FehlerObjekt.Add("Fehler beim Speichern der Aaussätze!");
			}
		}

		private void _HoleAttrListe()
		{
			try
			{
				_AttrListe = _AttrImplementation.HoleAlleFuerFilter(_ServerParameter,
					new List<Filterkriterium>() { _AttrFilter });
			}
			catch (Exception ex)
			{
				LogSchreiber.SchreibeException(ex, _ServerParameter.UserId, "IPOS");
				_FehlerObjekt.Add("Fehler beim Holen der Attrsätze!");
			}
		}

		private void _AktualisiereUndErgaenzeAttrSaetze()
		{
			foreach (NosEigenschaft nosEigenschaft in _NosEigenschaftsliste)
			{
				// A record matches only when both keys are equal, and the first match is used.
				Attr attr = _AttrListe.FirstOrDefault(y =>
					y.attr_key_agru == nosEigenschaft.agru_key_agru &&
					y.attr_key_aaus == nosEigenschaft.aaus_key_aaus);

				if (attr != null)
				{
					// For an existing record, only noei_eigenschaft and the editing fields change,
					// and the record is marked Veraendert.
					attr.attr_noei_eigenschaft = nosEigenschaft.noei_eigenschaft;
					attr.Status = ElementStatus.Veraendert;
					attr.attr_editor = _ServerParameter.Editor;
					attr.attr_editdat = DateTime.Now;
				}
				else
				{
					// If the variant has no record yet, a new one with attr_oss true and status
					// Neu is appended to the loaded list, so it is saved with the others.
					_AttrListe.Add(new Attr()
					{
						attr_mandant = _ServerParameter.Mandant,
						attr_key_agru = nosEigenschaft.agru_key_agru,
						attr_key_aaus = nosEigenschaft.aaus_key_aaus,
						attr_noei_eigenschaft = nosEigenschaft.noei_eigenschaft,
						attr_oss = true,
						attr_editor = _ServerParameter.Editor,
						attr_editdat = DateTime.Now,
						Status = ElementStatus.Neu
					});
				}
			}
		}

		private void _ErstelleAtttrFilter()
		{
			// The root filter gets one sub-filter per entry. Each sub-filter pairs equality checks
			// on attr_key_agru and attr_key_aaus.
			_AttrFilter = new Filterkriterium() { FilterListe = new List<Filterkriterium>() };

			foreach (NosEigenschaft nosEigenschaft in _NosEigenschaftsliste)
			{
				Filterkriterium filterKriterium = new Filterkriterium()
				{
					Filtertyp = Filtertyp.OrExpression,
					FilterListe = new List<Filterkriterium>()
					{
						Filterkriterium.FilterkriteriumFuer(Filtertyp.UndExpression, Operator.Gleich,
							"attr_key_agru", nosEigenschaft.agru_key_agru),
						Filterkriterium.FilterkriteriumFuer(Filtertyp.UndExpression, Operator.Gleich,
							"attr_key_aaus", nosEigenschaft.aaus_key_aaus)
					}
				};

				_AttrFilter.FilterListe.Add(filterKriterium);
			}
		}

		private void _PruefeParameter(ServerParameter parameter, IList<NosEigenschaft> liste)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException("parameter");
			}

			if (liste == null)
			{
				throw new ArgumentNullException("liste");
			}

			// The arguments are stored because the private steps read fields, not parameters.
			_ServerParameter = parameter;
			_NosEigenschaftsliste = liste;
		}

		#endregion

		#endregion
	}
}
