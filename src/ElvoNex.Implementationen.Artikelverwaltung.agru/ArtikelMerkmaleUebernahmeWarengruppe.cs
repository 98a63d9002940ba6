/*
 * Copies agru_warengrp from the overview row into artikel.Grunddaten, then marks Grunddaten.Status
 * as changed.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Implementationen.Artikelverwaltung.agru
{
    public class ArtikelMerkmaleUebernahmeWarengruppe : ArtikelMerkmaleUebernahmeAgru
    {
        /// <summary>
        /// Returns the property name agru_warengrp, which differs from the class name.
        /// </summary>
        public override string Feldname()
        {
            return "agru_warengrp";
        }

        protected override void _Uebernehme(Artikel artikel, MasArtikelUebersicht masArtikelUebersicht)
        {
            artikel.Grunddaten.agru_warengrp = _UebernehmeGeaenderten(artikel.Grunddaten.agru_warengrp, masArtikelUebersicht.agru_warengrp);

            _SetzeStatusAufVeraendert(artikel);
        }
    }
}
