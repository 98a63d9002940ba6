/*
 * Marketplace list whose int indexer works by marketplace key, not by position: getting returns
 * null when no entry has that key, and setting replaces the matching entries by appending at the
 * end.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ElvoNex.GlobaleDefinitionen
{
    /// <summary>Die Marktplaetze eines Artikels, ueber den Schluessel des Marktplatzes (mapl_key_mapl) angesprochen.</summary>
    [CollectionDataContract]
    public class Marktplaetze : List<Marktplatz>
    {
        /// <summary>
        /// The new modifier only hides the list indexer, so through a List or IList reference the
        /// positional indexer applies instead.
        /// </summary>
        public new Marktplatz this[int keyMapl]
        {
            get { return Find(m => m.mapl_key_mapl == keyMapl); }
            set
            {
                RemoveAll(m => m.mapl_key_mapl == keyMapl);
                Add(value);
            }
        }
    }
}
