namespace Implementationen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GlobaleDefinitionen;

    /// <summary>
    /// Erzeugt eine Liste aus Eans (für den Artikel) aus einer Liste von Brieobjekten<para/>
    /// Um eine Liste von Eans zu erzeugen, der nach dem Schießen verwendet wird, um die EbnandZube zu erzeigen,<para/>
    /// muss eine Liste von Brieobjekten, also der nach dem Schießen zu erwartenden Bestellstrukturen übergeben werden.
    /// </summary>
    public class AeanAusBrieErsteller : IAeanAusBrieErsteller
    {
        /// <summary>
        /// Set once per group so every Aean of one call shares the same edit date. Instance state,
        /// so one instance should not serve parallel calls.
        /// </summary>
        private DateTime _DatumJetzt;

        /// <summary>
        /// Erzeugt eine Liste aus Eans (für den Artikel) aus einer Liste von Brieobjekten<para />
        /// Um eine Liste von Eans zu erzeugen, der nach dem Schießen verwendet wird, um die EbnandZube zu erzeigen,<para />
        /// muss eine Liste von Brieobjekten, also der nach dem Schießen zu erwartenden Bestellstrukturen übergeben werden.
        /// </summary>
        /// <param name="brieGruppe">Gruppe von Brieobjekten</param>
        /// <returns>Liste der erzeugten Aeans</returns>
        public IList<Aean> ErstelleListeAeanAusBrieGruppe(IGrouping<int, Brie> brieGruppe)
        {
            // Throws ArgumentException for a null or empty group before anything is built.
            _Initialisiere(brieGruppe);

            var listeAean = new List<Aean>();

            foreach (Brie brie in brieGruppe)
            {
                // The counter restarts per Brie. The manufacturer GTIN gets 1; the label barcode
                // gets 2 if a GTIN existed, otherwise 1.
                short counter = 1;
                Aean urspruenglichesAean = null;
                // A position reference of 0 means no size, so no Aean is created.
                if (brie.brie_pos_ref == 0)
                {
                    continue; // ohne Grössen nix zu tun
                }

                if (!string.IsNullOrEmpty(brie.brie_hersteller_gtin))
                {
                    urspruenglichesAean = _ErzeugeAean(brie, brie.brie_hersteller_gtin, brie.brie_key_lief, counter++);
                }

                // Only the manufacturer GTIN Aean is checked. Same keys, supplier and counter with
                // a different EAN throws "GtinsUnterschiedlich" and aborts the whole group.
                _PruefeAufGleicheGroessenMitUnterschiedlichenGtins(listeAean, urspruenglichesAean);

                if (urspruenglichesAean != null && !listeAean.Contains(urspruenglichesAean))
                {
                    listeAean.Add(urspruenglichesAean);
                }
                
                // The label barcode is used only if it differs from the GTIN. It carries no
                // supplier key.
                if (!string.IsNullOrEmpty(brie.brie_etikettenbarcode) && brie.brie_hersteller_gtin != brie.brie_etikettenbarcode)
                {
                    urspruenglichesAean = _ErzeugeAean(brie, brie.brie_etikettenbarcode, null, counter);
                }
                

                // If no label Aean was built, the variable still holds the GTIN Aean added above.
                // This check keeps it from being added twice.
                if (urspruenglichesAean != null && !listeAean.Contains(urspruenglichesAean))
                {
                    listeAean.Add(urspruenglichesAean);
                }
            }

            return listeAean;
        }

        private void _PruefeAufGleicheGroessenMitUnterschiedlichenGtins(IEnumerable<Aean> listeAean, Aean aean)
        {
            if (listeAean == null) throw new ArgumentNullException("listeAean");
            if (aean == null) return;

            if (listeAean.Any(x => x.aean_pos_ref == aean.aean_pos_ref &&
                                   x.aean_key_agru == aean.aean_key_agru &&
                                   x.aean_key_aaus == aean.aean_key_aaus &&
                                   x.aean_key_lief == aean.aean_key_lief &&
                                   x.aean_counter == aean.aean_counter &&
                                   x.aean_ean13 != aean.aean_ean13))
            {
                throw new Exception("GtinsUnterschiedlich");
            }
        }

        private Aean _ErzeugeAean(Brie brie, string barcode, int? keyLief, short aeanCounter)
        {
            var aean = new Aean();
            aean.aean_mandant = brie.brie_mandant;
            aean.aean_key_agru = brie.brie_key_agru;
            aean.aean_key_aaus = brie.brie_key_aaus;
            aean.aean_pos_ref = brie.brie_pos_ref;
            aean.DruckGroesse = brie.brie_grps_druck;
            aean.EingabeGroesse = brie.brie_groesse;
            aean.aean_counter = aeanCounter;
            aean.aean_ean13 = barcode;
            // Leading zeros are dropped: "0012345" becomes "12345".
            aean.aean_ean13_bereinigt = barcode.TrimStart(new[] { '0' });
            aean.aean_editdat = _DatumJetzt;
            aean.aean_key_lief = keyLief;
            aean.aean_originalgroesse = brie.brie_groesse;
            aean.Status = ElementStatus.Neu;

            return aean;
        }

        private void _Initialisiere(IGrouping<int, Brie> brieGruppe)
        {
            if (brieGruppe == null || !brieGruppe.Any())
            {
                throw new ArgumentException("briegruppe");
            }


            _DatumJetzt = DateTime.Now;
        }
    }
}
