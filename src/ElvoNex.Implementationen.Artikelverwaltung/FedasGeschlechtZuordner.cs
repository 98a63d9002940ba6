/*
 * Sets the gender attribute of an article from its FEDAS code when the article has a six-character
 * code and no gender yet. OrdneZu validates the server parameters and the article and stores them
 * in fields that the helper methods read, so that step has to come first. It then creates the
 * attribute record if it is absent, skips articles whose gender is already set, and asks
 * IFedasGeschlechtErmittler for the gender.
 */
using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;
using System;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
	public class FedasGeschlechtZuordner : IFedasGeschlechtZuordner
	{
		private readonly IFedasGeschlechtErmittler _FedasGeschlechtErmittler;
		private ServerParameter _ServerParameter;
		private Artikeldaten _Artikeldaten;

		public FedasGeschlechtZuordner()
			: this(new FedasGeschlechtErmittler())
		{
		}

		public FedasGeschlechtZuordner( IFedasGeschlechtErmittler fedasGeschlechtErmittler )
		{
			_FedasGeschlechtErmittler = fedasGeschlechtErmittler;
		}

		public void InitialisiereImplementation(IDbZugriff dbZugriff)
		{
			_FedasGeschlechtErmittler.InitialisiereImplementation(dbZugriff);
		}

		public void OrdneZu( ServerParameter serverParameter, Artikeldaten artikel )
		{
			_PruefeParameter(serverParameter, artikel);
			if (_IstDerArtikelKeinFedasArtikel(artikel))
			{
				return;
			}
			// Runs before the gender check, so a FEDAS article without attributes gets a new Attr
			// even when no gender is found later.
			_PruefeErstelleAttribute();
			if (_IstDasGeschlechtSchonZugewiesen())
			{
				return;
			}

			var fedasMitGeschlecht = _FedasGeschlechtErmittler.ErmittleFuer(_ServerParameter, _Artikeldaten.Grunddaten.agru_fedas);
			if (fedasMitGeschlecht == null)
			{
				return;
			}
			_Artikeldaten.Attribute.attr_geschlecht = fedasMitGeschlecht.ages_geschlecht;
		}

		private bool _IstDasGeschlechtSchonZugewiesen()
		{
			// A stored zero counts as unassigned, so it is overwritten the same way as null.
			return _Artikeldaten.Attribute.attr_geschlecht.HasValue && _Artikeldaten.Attribute.attr_geschlecht != 0;
		}

		private void _PruefeErstelleAttribute()
		{
			if (_Artikeldaten.Attribute == null)
			{
				_Artikeldaten.Attribute = new Attr()
				{
					attr_mandant = _Artikeldaten.Ausfuehrung.aaus_mandant,
					attr_key_agru = _Artikeldaten.Ausfuehrung.aaus_key_agru,
					attr_key_aaus = _Artikeldaten.Ausfuehrung.aaus_key_aaus,
					attr_oss = true,
					attr_editor = _ServerParameter.Editor,
					attr_editdat = DateTime.Now,
					Status = ElementStatus.Angelegt
				};
			}
		}

		private static bool _IstDerArtikelKeinFedasArtikel(Artikeldaten artikel)
		{
			// Whitespace-only codes are skipped, as is any length other than six, such as five or
			// seven characters.
			return string.IsNullOrWhiteSpace(artikel.Grunddaten.agru_fedas) || artikel.Grunddaten.agru_fedas.Length != 6;
		}

		private void _PruefeParameter( ServerParameter serverParameter, Artikeldaten artikel )
		{
			if (serverParameter == null) { throw new ArgumentNullException("serverParameter"); }
			if (artikel == null || artikel.Grunddaten == null) { throw new ArgumentNullException("artikel"); }
			_ServerParameter = serverParameter;
			_Artikeldaten = artikel;
		}
	}
}
