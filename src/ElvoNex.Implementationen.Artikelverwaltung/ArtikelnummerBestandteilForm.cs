/*
 * Supplies the aaus_form value from an article's Ausfuehrung as one part of an article number,
 * handing a Form service and the field name form_form to ArtikelnummerBestandteilBasis.
 */
using System;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public class ArtikelnummerBestandteilForm : ArtikelnummerBestandteilBasis<Form>, IArtikelnummerBestandteil
    {
        public ArtikelnummerBestandteilForm()
            : this(new FormImplementation())
        {
        }

        public ArtikelnummerBestandteilForm(IImplementation<Form> service) : base(service)
        {
            _Feldname = "form_form";
        }

        protected override bool _SindArtikelEigenschaftenEingetragen(Artikel artikel)
        {
            // A missing Ausfuehrung counts as not entered, and so does a null or empty aaus_form.
            if (artikel.Ausfuehrung == null)
            {
                return false;
            }
            return String.IsNullOrEmpty(artikel.Ausfuehrung.aaus_form) == false;
        }

        protected override String _ErmittleArtikelnummerBestandteil(ServerParameter serverParameter, Artikel artikel)
        {
            // Ausfuehrung is dereferenced here without a null check.
            return artikel.Ausfuehrung.aaus_form;
        }
    }
}
