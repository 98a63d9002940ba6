/*
 * Part of the generic base for article-number components: builds the property information for a
 * component's master record from its mapped record T. The default yields exactly one entry, and
 * overrides may return more.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
    public abstract partial class ArtikelnummerBestandteilBasis<T>
    {
        /// <summary>Die Information zum Stammsatz des Bestandteils: seine Eigenschaft, sein Wert und seine Bezeichnung.</summary>
        protected virtual IList<EigenschaftsInformation> _ErstelleEigenschaftsinformation(T abbildung)
        {
            return new List<EigenschaftsInformation>
            {
                new EigenschaftsInformation
                {
                    // The property is stored both as enum and as byte, and the byte copy equals
                    // the enum value only while that value lies within 0 to 255.
                    Artikeleigenschaft = Artikeleigenschaft,
                    ArtikeleigenschaftAlsByte = (byte)Artikeleigenschaft,
                    Wert = abbildung.Key,
                    Bezeichnung = abbildung.Bezeichnung
                }
            };
        }
    }
}
