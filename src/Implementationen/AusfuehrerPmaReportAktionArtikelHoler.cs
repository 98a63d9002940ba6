/*
 * Fetches a report's article list by running one stored procedure and turning each returned row
 * into a report position. The class fills in the hooks of its generic base. It names the
 * procedure, builds three parameters from the server and request objects, and maps each record
 * column by column. It wraps either the mapped list or an exception message in the same result
 * type, and both shown paths set a fresh error object.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ElvoNex.Datenzugriff;
using ElvoNex.GlobaleDefinitionen;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class AusfuehrerPmaReportAktionArtikelHoler : SpAusfuehrerMitErgebnisBasis<PmaArtikellisteReportPosition, PmaArtikellisteReportHolenParameter, PmaArtikellisteReportErgebnis>, IAusfuehrerPmaReportAktionArtikelHoler
  {
    public AusfuehrerPmaReportAktionArtikelHoler()
    { }

    public AusfuehrerPmaReportAktionArtikelHoler(IAbfragenAusfuehrer abfragenAusfuehrer)
      : base(abfragenAusfuehrer)
    { }

    protected override void _SetzeSpAufruf()
    {
      // The name carries schema and brackets. If it is changed, the parameter names below and the
      // column names read in _ErzeugeDatenObjektAus must still match the procedure.
      this._SpAufruf = "[dbo].[ErmittleReportAktionsArtikelListe_IPOS]";
    }

    protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, PmaArtikellisteReportHolenParameter buchungsparameter)
    {
      // The Mandant value comes from the server parameter rather than the request. KeyPmak and
      // Sortierung are passed through from the request unchanged, and all three names must match
      // the procedure's parameters.
      return new IDataParameter[]
      { this._Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant),
        this._Abfrage.ErzeugeParameter("@KeyPmak", buchungsparameter.KeyPmak),
        this._Abfrage.ErzeugeParameter("@Sortierung", buchungsparameter.Sortierung)
      };
    }

    protected override PmaArtikellisteReportErgebnis _VerarbeiteFehler(Exception exception)
    {
      // Only the exception's message text is kept; its type, inner exceptions and stack trace do
      // not reach the result.
      var ergebnis = new PmaArtikellisteReportErgebnis();
      ergebnis.Fehler = new FehlerObjekt();
      ergebnis.Fehler.Add(exception.Message);
      return ergebnis;
    }

    protected override PmaArtikellisteReportErgebnis _ErzeugeRueckgabewert(IList<PmaArtikellisteReportPosition> liste)
    {
      var ergebnis = new PmaArtikellisteReportErgebnis();
      // The error object is set even on success, as in the failure path, so Fehler is not null on
      // either path.
      ergebnis.Fehler = new FehlerObjekt();
      ergebnis.Daten = liste;
      return ergebnis;
    }

    protected override PmaArtikellisteReportPosition _ErzeugeDatenObjektAus(IDataRecord datensatz)
    {
      // Each property is read by column name through _ErmittleWert, whose type argument must fit
      // the column, for example byte for aaus_key_aaus and pmap_pos_ref and decimal for both
      // prices.
      var ausgabe = new PmaArtikellisteReportPosition
      {
        KeyAgru = this._ErmittleWert<int>(datensatz, "agru_key_agru"),
        KeyAaus = this._ErmittleWert<byte>(datensatz, "aaus_key_aaus"),
        ArtikelNr = this._ErmittleWert<string>(datensatz, "agru_anr"),
        IdentNr = this._ErmittleWert<int>(datensatz, "agru_matchcode"),
        LiefArtikelNr = this._ErmittleWert<string>(datensatz, "aaus_lianr"),
        Modell = this._ErmittleWert<string>(datensatz, "agru_libez"),
        Bemerkung = this._ErmittleWert<string>(datensatz, "pmak_memo"),
        LieferantenNr = this._ErmittleWert<int>(datensatz, "lief_lief"),
        Lieferant = this._ErmittleWert<string>(datensatz, "lief_kurz"),
        FilialNr = this._ErmittleWert<int>(datensatz, "fili_fili"),
        Filiale = this._ErmittleWert<string>(datensatz, "fili_kurz"),
        GroesseVon = this._ErmittleWert<string>(datensatz, "grsp_druck_von"),
        GroesseBis = this._ErmittleWert<string>(datensatz, "grsp_druck_bis"),
        AlterPreis = this._ErmittleWert<decimal>(datensatz, "arvk_vk_akt"),
        NeuerPreis = this._ErmittleWert<decimal>(datensatz, "pmap_vk_neu"),
        Menge = this._ErmittleWert<int>(datensatz, "abes_m_bestand"),
        Farbe = this._ErmittleWert<string>(datensatz, "farb_farbe"),
        FarbBez = this._ErmittleWert<string>(datensatz, "farb_bez"),
        Weite = this._ErmittleWert<string>(datensatz, "weit_weite"),
        WeiteBez = this._ErmittleWert<string>(datensatz, "weit_bez"),
        Handelmarke = this._ErmittleWert<string>(datensatz, "trmk_trademark"),
        HandelmarkeBez = this._ErmittleWert<string>(datensatz, "trmk_Bez"),
        Erlebnis = this._ErmittleWert<string>(datensatz, "erle_erlebnis"),
        ErlebnisBez = this._ErmittleWert<string>(datensatz, "erle_bez"),
        Saison = this._ErmittleWert<Byte>(datensatz, "sais_saison"),
        SaisonBez = this._ErmittleWert<string>(datensatz, "sais_bez"),
        Warengruppe = this._ErmittleWert<string>(datensatz, "wgru_warengrp"),
        WarengruppeKurz = this._ErmittleWert<string>(datensatz, "wgru_kurz"),
        LaufendeNr = this._ErmittleWert<int>(datensatz, "pmap_key_pmap"),
        Bildname = this._ErmittleWert<string>(datensatz, "aaus_bild_name"),
        Sortiment = this._ErmittleWert<string>(datensatz, "sortiment"),
        PosRef = this._ErmittleWert<byte>(datensatz, "pmap_pos_ref")
      };

      return ausgabe;
    }
  }
}
