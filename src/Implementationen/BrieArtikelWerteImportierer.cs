/*
 * Turns one group of Brie import rows into the BrieArtikelErzeugerParameter for a new article. The
 * entry method validates its inputs and writes the assigned article key, match code and image name
 * into every row. It then builds Agru, Aaus and Attr from the first row and the Aean list from the
 * whole group through the injected creators. Finally the article-number creator fills agru_anr.
 * The Arek and Arvk lists are not filled here and stay null. Only the Agru creator receives the
 * database access from InitialisiereImplementation.
 */
using System;
using System.Linq;
using ElvoNex.Datenzugriff;
using ElvoNex.Implementationen.Artikelverwaltung;
using ElvoNex.Implementationen.Artikelverwaltung.Standardbridge;
using GlobaleDefinitionen;

namespace Implementationen
{
	public class BrieArtikelWerteImportierer : IBrieArtikelWerteImportierer
	{
		private readonly IAgruAusBrieErsteller _AgruAusBrieErsteller;
		private readonly IAausAusBrieErsteller _AausAusBrieErsteller;
		private readonly IAttrAusBrieErsteller _AttrAusBrieErsteller;
	    private readonly IAeanAusBrieErsteller _AeanAusBrieErsteller;
        private readonly IArtikelnummernErsteller _ArtikelnummernErsteller;

		public BrieArtikelWerteImportierer()
			: this(
				new AgruAusBrieErsteller(), 
				new AausAusBrieErsteller(), 
				new AttrAusBrieErsteller(), 
                new AeanAusBrieErsteller(), 
				new ArtikelnummernErsteller())
		{
		}

		public BrieArtikelWerteImportierer(IAgruAusBrieErsteller agruAusBrieErsteller, IAausAusBrieErsteller aausAusBrieErsteller, IAttrAusBrieErsteller attrAusBrieErsteller, IAeanAusBrieErsteller aeanAusBrieErsteller, IArtikelnummernErsteller artikelnummernErsteller)
		{
			_AgruAusBrieErsteller = agruAusBrieErsteller;
			_AausAusBrieErsteller = aausAusBrieErsteller;
		    _AttrAusBrieErsteller = attrAusBrieErsteller;
            _AeanAusBrieErsteller = aeanAusBrieErsteller;
			_ArtikelnummernErsteller = artikelnummernErsteller;
		}

		public void InitialisiereImplementation(IDbZugriff dbZugriff)
		{
			_AgruAusBrieErsteller.InitialisiereImplementation(dbZugriff);
		}

		public BrieArtikelErzeugerParameter ErstelleArtikelErzeugerParameterAusBrieGruppe(ServerParameter serverParameter, ArtikelErzeugerParameterBestandteile artikelErzeugerParameterBestandteile, IGrouping<int, Brie> brieGruppe)
		{
		    _PruefeWerte(serverParameter, artikelErzeugerParameterBestandteile, brieGruppe);

            // Stamping happens before the creators run, so the first row and the group passed to
            // them already carry the key, match code and image name.
            _SetzeStandardwerteInBrieGruppe(brieGruppe, artikelErzeugerParameterBestandteile);

		    // Only the first row feeds Agru, Aaus and Attr; the other rows contribute only to the
		    // Aean list.
		    Brie ersteBrie = brieGruppe.First();

		    var brieArtikelErzeugerParameter = new BrieArtikelErzeugerParameter
		    {
		        Agru =
		            _AgruAusBrieErsteller.Erstelle(serverParameter, artikelErzeugerParameterBestandteile.KeyGebe,
		                artikelErzeugerParameterBestandteile.Jahreskennzeichen, artikelErzeugerParameterBestandteile.KeyMwkz,
		                ersteBrie),
		        Aaus =
		            _AausAusBrieErsteller.Erstelle(serverParameter, artikelErzeugerParameterBestandteile.Bildname, ersteBrie),
                Attr = _AttrAusBrieErsteller.Erstelle(serverParameter, ersteBrie),
                ListeAean = _AeanAusBrieErsteller.ErstelleListeAeanAusBrieGruppe(brieGruppe)
		    };

            // This runs last because the number creator receives the complete parameter. Its
            // result overwrites any agru_anr that the Agru creator set.
            _ErmittleUndSetzeArtikelnummer(serverParameter, brieArtikelErzeugerParameter);

            return brieArtikelErzeugerParameter;
		}

        private void _ErmittleUndSetzeArtikelnummer(ServerParameter serverParameter, BrieArtikelErzeugerParameter brieArtikelErzeugerParameter)
        {
            brieArtikelErzeugerParameter.Agru.agru_anr = _ArtikelnummernErsteller.Erstelle(serverParameter, brieArtikelErzeugerParameter);
        }

	    private void _SetzeStandardwerteInBrieGruppe(IGrouping<int, Brie> brieGruppe, ArtikelErzeugerParameterBestandteile artikelErzeugerParameterBestandteile)
	    {
	        // Each ToList copies the group's references, so the assignments change the Brie
	        // objects themselves.
	        brieGruppe.ToList().ForEach(x => x.brie_key_agru = artikelErzeugerParameterBestandteile.KeyAgru);
	        brieGruppe.ToList().ForEach(x => x.brie_matchcode = artikelErzeugerParameterBestandteile.AgruMatchcode);
	        brieGruppe.ToList().ForEach(x => x.brie_bildname = artikelErzeugerParameterBestandteile.Bildname);
	    }

	    private void _PruefeWerte(ServerParameter serverParameter, ArtikelErzeugerParameterBestandteile artikelErzeugerParameterBestandteile, IGrouping<int, Brie> brieGruppe)
	    {
            // Each failure throws an ArgumentException whose message is just the name of the
            // offending value. Zero counts as invalid, so KeyMwkz = 0 throws.
            if (serverParameter == null)
                throw new ArgumentException("serverParameter");
	        if (artikelErzeugerParameterBestandteile == null)
                throw new ArgumentException("artikelErzeugerParameterBestandteile");
	        if (artikelErzeugerParameterBestandteile.KeyAgru <= 0)
                throw new ArgumentException("KeyAgru");
	        if (artikelErzeugerParameterBestandteile.AgruMatchcode <= 0)
                throw new ArgumentException("AgruMatchcode");
	        if (artikelErzeugerParameterBestandteile.KeyGebe <= 0)
                throw new ArgumentException("KeyGebe");
	        if (artikelErzeugerParameterBestandteile.Jahreskennzeichen <= 0)
                throw new ArgumentException("Jahreskennzeichen");
	        if (artikelErzeugerParameterBestandteile.KeyMwkz <= 0)
                throw new ArgumentException("KeyMwkz");

	        // An empty group is rejected here because the later First() call needs at least one
	        // row.
	        if (brieGruppe == null || !brieGruppe.Any())
                throw new ArgumentException("briegruppe");
	    }
	}
}
