/*
 * Adapts the generic Brie master-data updater to product groups (Wgru). Here the number comes
 * straight from the import row's brie_warengrp, and descriptions are plain auto-properties not
 * bound to any column. Loading the master data also fetches the first VAT code whose mwkz_mwst_typ
 * is 1 and the business-area settings with gebe_key_gebe 1. A new group is built from the row's
 * number and that VAT code, and is added both to the new list and to the existing list. Saving
 * writes only the new groups and then runs the service's hierarchy check.
 */
using ElvoNex.Implementationen.Artikelverwaltung;
using GlobaleDefinitionen;
using Implementationen;
using System;
using System.Linq;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
    public class WarengruppenAktualisierer : BrieStammdatenAktualisiererBasis<Wgru, IWgruService>
    {
        /// <summary>
        /// Services for the VAT code and business-area lookups; their results are cached in _Mwkz
        /// and _Gebe by _HoleStammdaten.
        /// </summary>
        private readonly IMwkzService _MwkzService;
        private readonly IGebeService _GebeService;
        private Gebe _Gebe;
        private Mwkz _Mwkz;

        protected override string _AbbNr
        {
            get { return _Abbildung.wgru_warengrp; }
            set { _Abbildung.wgru_warengrp = value; }
        }

        /// <summary>
        /// The description properties hold values only in this object, so the base class reads and
        /// writes no column through them.
        /// </summary>
        protected override string _AbbBez { get; set; }

        protected override string _BrieNr
        {
            get { return _Brie.brie_warengrp; }
            set { _Brie.brie_warengrp = value; }
        }

        protected override string _BrieBez { get; set; }

        public WarengruppenAktualisierer()
            : this(new WgruImplementation(), new MwkzImplementation(), new GebeImplementation())
        {
        }

        public WarengruppenAktualisierer(IWgruService service, IMwkzService mwkzService, IGebeService gebeService)
            : base(service)
        {
            _MwkzService = mwkzService;
            _GebeService = gebeService;
            // _Eigenschaft is the prefix of the description given to new groups.
            _Eigenschaft = "Warengruppe ";
            // Only rows with a product-group number are handled.
            _FilterFuerListe = x => !string.IsNullOrEmpty(x.brie_warengrp);
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void _SetzeBrieStammdaten(Brie brie)
        {
            base._SetzeBrieStammdaten(brie);
        }

        protected override void _LegeNeueStammdatenAn(Brie brie)
        {
            // The new group goes into both lists: _NeueStammdaten holds what _AktualisiereAlle
            // saves, and _VorhandeneStammdaten is the same list the loaded groups are in.
            var neueStammdaten = _ErstelleNeueAbbildung();
            _NeueStammdaten.Add(neueStammdaten);
            _VorhandeneStammdaten.Add(neueStammdaten);
        }

        protected override Wgru _ErstelleNeueAbbildung()
        {
            // Example: row number "12" gives wgru_warengrp "12", wgru_bez "Warengruppe 12" and
            // both short names "Warengr. 12". The VAT key is 0 when no VAT code was found.
            var neueStammdaten = new Wgru
                                     {
                                         wgru_mandant = _ServerParameter.Mandant,
                                         wgru_warengrp = _BrieNr,
                                         wgru_bez = _Eigenschaft + _BrieNr,
                                         wgru_kurz = "Warengr. " + _BrieNr,
                                         wgru_kurz_kasse = "Warengr. " + _BrieNr,
                                         wgru_prlg = "0",
                                         wgru_datev_kost1 = string.Empty,
                                         wgru_datev_kost2 = string.Empty,
                                         wgru_risiko = "3",
                                         wgru_editor = _ServerParameter.Editor,
                                         wgru_editdat = DateTime.Now,
                                         wgru_key_mwkz = _Mwkz != null ? _Mwkz.mwkz_key_mwkz : (short)0,
                                         Status = ElementStatus.Neu
                                     };
            return neueStammdaten;
        }

        protected override void _HoleStammdaten()
        {
            // The VAT code has to be loaded here, before any group is created, or new groups would
            // get VAT key 0.
            base._HoleStammdaten();
            _HoleMwkz();
            _HoleEinstellungen();
        }

        private void _HoleMwkz()
        {
            // Only the first VAT code with mwkz_mwst_typ 1 is used; null if there is none.
            _Mwkz = _MwkzService.HoleAlleFuerFilter(_ServerParameter, _ErstelleFilterkriterien()).FirstOrDefault();
        }

        private void _HoleEinstellungen()
        {
            _Gebe = _GebeService.HoleAlleFuerFilter(_ServerParameter, _ErstelleGeschaeftsbereichFilterkriterien()).FirstOrDefault();
        }

        private System.Collections.Generic.List<Filterkriterium> _ErstelleGeschaeftsbereichFilterkriterien()
        {
            return new System.Collections.Generic.List<Filterkriterium>
                {
                    new Filterkriterium
                        {
                            // Selects the single settings record whose gebe_key_gebe equals 1.
                            Filtertyp = Filtertyp.Text,
                            Operator = Operator.Gleich,
                            Tabellenfeld = "gebe_key_gebe",
                            Wert = 1
                        }
                };
        }

        private System.Collections.Generic.List<Filterkriterium> _ErstelleFilterkriterien()
        {
            var liste = new System.Collections.Generic.List<Filterkriterium>
                            {
                                Filterkriterium.FilterkriteriumFuer(Filtertyp.Text, Operator.Gleich, "mwkz_mwst_typ", 1)
                            };
            return liste;
        }

        private void _PasseWarengruppeAn()
        {
            // A null gebe_len_wgru compares the length with itself, so nothing is padded. Example:
            // length 4 and number "12" give "0012", and the row is marked modified.
            if (_BrieNr.Length < (_Gebe.gebe_len_wgru ?? _BrieNr.Length))
            {
                _BrieNr = _BrieNr.PadLeft(Convert.ToInt32(_Gebe.gebe_len_wgru), '0');
                _Brie.Status = ElementStatus.Modifiziert;
            }
        }

        protected override bool _StammdatenInBrieUnvollstaendig()
        {
            // Product-group rows are never treated as incomplete.
            return false;
        }

        protected override bool _StammdatenVorhanden()
        {
            // Both checks come from _NummerInIposVorhanden, so they always return opposite values.
            return _NummerInIposVorhanden();
        }

        protected override bool _BrieStammdatenInIposNichtVorhanden()
        {
            return !_NummerInIposVorhanden();
        }

        protected override FehlerObjekt _AktualisiereAlle()
        {
            // Only the newly created groups are saved; if saving reports an error it is returned,
            // and the hierarchy check does not run.
            var fehler = _Service.SpeichereListe(_ServerParameter, _NeueStammdaten);
            if (fehler.HatFehler())
                return fehler;
            return _Service.PruefeWarengruppenhierarchie(_ServerParameter);
        }
    }
}
