/*
 * Declares image creation for one Artikel through a supplied IBildpfadOrganisator, with the
 * outcome reported as a FehlerObjekt.
 */
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen
{
	public interface IArtikelbildErzeuger
	{
		FehlerObjekt ErzeugeArtikelbild(ServerParameter parameter, Artikel artikel, IBildpfadOrganisator bildpfadOrganisator);
	}
}
