/*
 * Loads the articles of an existing price promotion through a stored procedure and turns each
 * result row into a PreismodulArtikel. The overridden hooks build the parameters, map each row,
 * and wrap the list or an exception into a result. Row mapping fills the shared article, variant,
 * price, stock and supplier columns first. It then calls the virtual _SetzePmaWerte for the
 * position fields, which subclasses override to generate or read them differently.
 * _InitialisiereKeys stores the header key in _KeyPmak before any row is mapped, so every row
 * carries the same key.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class AusfuehrerPmaVorhandeneAktionArtikelHoler : SpAusfuehrerMitErgebnisBasis<PreismodulArtikel, PreismodulArtikelHolenParameter, PreismodulArtikelErgebnis>, IAusfuehrerPmaVorhandeneAktionArtikelHoler
  {
    /// <summary>
    /// Header key copied from the call parameters in _InitialisiereKeys and written into every
    /// mapped row; protected so subclasses can reuse it.
    /// </summary>
    protected int _KeyPmak;

    public AusfuehrerPmaVorhandeneAktionArtikelHoler()
    { }

    public AusfuehrerPmaVorhandeneAktionArtikelHoler(IAbfragenAusfuehrer abfragenAusfuehrer)
      : base(abfragenAusfuehrer)
    { }

    protected override void _SetzeSpAufruf()
    {
      this._SpAufruf = "[dbo].[CreateVorhandeneAktionsArtikelListe_IPOS]";
    }

    protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, PreismodulArtikelHolenParameter buchungsparameter)
    {
      // Must run before any row is mapped, since _SetzePmaWerte reads _KeyPmak; being virtual, it
      // also lets subclasses reset their own counters at this point.
      this._InitialisiereKeys(buchungsparameter);

      // A null Where is replaced with an empty string before it is passed as @Where.
      if (buchungsparameter.Where == null)
        buchungsparameter.Where = string.Empty;
      
      return new IDataParameter[]
      { this._Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant),
        this._Abfrage.ErzeugeParameter("@KeyPmak", buchungsparameter.KeyPmak),
        this._Abfrage.ErzeugeParameter("@AbesFili", buchungsparameter.AbesFili),
        this._Abfrage.ErzeugeParameter("@Where", buchungsparameter.Where),
        this._Abfrage.ErzeugeParameter("@PmakVon", buchungsparameter.PmakVon),
        this._Abfrage.ErzeugeParameter("@PmakBis", buchungsparameter.PmakBis),
        this._Abfrage.ErzeugeParameter("@vcTabname", buchungsparameter.TempTabName)
      };
    }

    /// <summary>
    /// The shown subclass override calls this first and then resets its own position counter.
    /// </summary>
    protected virtual void _InitialisiereKeys(PreismodulArtikelHolenParameter buchungsparameter)
    {
      this._KeyPmak = buchungsparameter.KeyPmak;
    }

    /// <summary>
    /// Errors become a result that carries the exception message; Daten stays unset.
    /// </summary>
    protected override PreismodulArtikelErgebnis _VerarbeiteFehler(Exception exception)
    {
      var ergebnis = new PreismodulArtikelErgebnis();
      ergebnis.Fehler = new FehlerObjekt();
      ergebnis.Fehler.Add(exception.Message);
      return ergebnis;
    }

    /// <summary>
    /// Fehler gets an empty FehlerObjekt even on success, so both the success and the error result
    /// carry an error object.
    /// </summary>
    protected override PreismodulArtikelErgebnis _ErzeugeRueckgabewert(IList<PreismodulArtikel> liste)
    {
      var ergebnis = new PreismodulArtikelErgebnis();
      ergebnis.Fehler = new FehlerObjekt();
      ergebnis.Daten = liste;
      return ergebnis;
    }

    /// <summary>
    /// Several columns feed properties of another name: pmap_mandant comes from agru_mandant,
    /// pmap_key_agru from agru_key_agru, pmap_key_aaus from aaus_key_aaus, and pmap_pos_ref and
    /// arvk_pos_ref both from arvk_pos_ref. Further, pmap_key_fili and arvk_key_fili both come from
    /// arvk_key_fili, abverkaufsquote from akpo_abvk_proz, bestand from Menge, dispo from Dispo,
    /// and manuell from Manuell. Only pmap_deldat and pmap_deleditor are read as nullable types.
    /// </summary>
    protected override PreismodulArtikel _ErzeugeDatenObjektAus(IDataRecord datensatz)
    {
      var ausgabe = new PreismodulArtikel
      {
        pmap_mandant = this._ErmittleWert<Byte>(datensatz, "agru_mandant"),
        pmap_key_agru = this._ErmittleWert<Int32>(datensatz, "agru_key_agru"),
        pmap_key_aaus = this._ErmittleWert<Byte>(datensatz, "aaus_key_aaus"),
        pmap_pos_ref = this._ErmittleWert<Byte>(datensatz, "arvk_pos_ref"),

        agru_anr = this._ErmittleWert<String>(datensatz, "agru_anr"),
        agru_bez = this._ErmittleWert<String>(datensatz, "agru_bez"),
        agru_warengrp = this._ErmittleWert<String>(datensatz, "agru_warengrp"),
        agru_libez = this._ErmittleWert<String>(datensatz, "agru_libez"),
        agru_matchcode = this._ErmittleWert<int>(datensatz, "agru_matchcode"),
        agru_branche = this._ErmittleWert<String>(datensatz, "agru_branche"),
        agru_erlebnis = this._ErmittleWert<String>(datensatz, "agru_erlebnis"),
        agru_risiko = this._ErmittleWert<String>(datensatz, "agru_risiko"),
        agru_memo = this._ErmittleWert<String>(datensatz, "agru_memo"),

        aaus_war_eing_dat = this._ErmittleWert<DateTime>(datensatz, "aaus_war_eing_dat"),
        aaus_lianr = this._ErmittleWert<String>(datensatz, "aaus_lianr"),
        aaus_farbe = this._ErmittleWert<String>(datensatz, "aaus_farbe"),
        aaus_form = this._ErmittleWert<String>(datensatz, "aaus_form"),
        aaus_futter = this._ErmittleWert<String>(datensatz, "aaus_futter"),
        aaus_lagerplatz = this._ErmittleWert<String>(datensatz, "aaus_lagerplatz"),
        aaus_matr = this._ErmittleWert<String>(datensatz, "aaus_matr"),
        aaus_absa = this._ErmittleWert<String>(datensatz, "aaus_absa"),
        aaus_sohle = this._ErmittleWert<String>(datensatz, "aaus_sohle"),
        aaus_weite = this._ErmittleWert<String>(datensatz, "aaus_weite"),

        arek_ek_waer = this._ErmittleWert<String>(datensatz, "arek_ek_waer"),
        arek_ek_lief = this._ErmittleWert<decimal>(datensatz, "arek_ek_lief"),
        arek_kurs = this._ErmittleWert<decimal>(datensatz, "arek_kurs"),
        arek_netto = this._ErmittleWert<decimal>(datensatz, "arek_netto"),
        arek_brutto = this._ErmittleWert<decimal>(datensatz, "arek_brutto"),

        arvk_key_fili = this._ErmittleWert<Int32>(datensatz, "arvk_key_fili"),
        arvk_pos_ref = this._ErmittleWert<Byte>(datensatz, "arvk_pos_ref"),
        arvk_vk_soll = this._ErmittleWert<decimal>(datensatz, "arvk_vk_soll"),
        arvk_vk_mond = this._ErmittleWert<decimal>(datensatz, "arvk_vk_mond"),
        arvk_vk_akt = this._ErmittleWert<decimal>(datensatz, "arvk_vk_akt"),
        arvk_aufs = this._ErmittleWert<decimal>(datensatz, "arvk_aufs"),
        arvk_vk_redu = this._ErmittleWert<decimal>(datensatz, "arvk_vk_redu"),
        arvk_fili = this._ErmittleWert<decimal>(datensatz, "arvk_fili"),

        abes_m_verkauft = this._ErmittleWert<decimal>(datensatz, "abes_m_verkauft"),
        abes_m_leihgabe = this._ErmittleWert<decimal>(datensatz, "abes_m_leihgabe"),
        abes_m_transfer = this._ErmittleWert<decimal>(datensatz, "abes_m_transfer"),
        abes_pos_ref = this._ErmittleWert<byte>(datensatz, "abes_pos_ref"),
        abes_key_fili = this._ErmittleWert<int>(datensatz, "abes_key_fili"),
        abes_m_bestand = this._ErmittleWert<int>(datensatz, "abes_m_bestand"),

        abverkaufsquote = this._ErmittleWert<decimal>(datensatz, "akpo_abvk_proz"),
        akpo_lieferant = this._ErmittleWert<string>(datensatz, "akpo_lieferant"),
        akpo_ScanBox = this._ErmittleWert<bool>(datensatz, "akpo_ScanBox"),
        akpo_weggefallen_am = this._ErmittleWert<DateTime>(datensatz, "akpo_weggefallen_am"),
        lief_kurz = this._ErmittleWert<string>(datensatz, "lief_kurz"),

        trmk_trademark = this._ErmittleWert<string>(datensatz, "trmk_trademark"),
        trmk_bez = this._ErmittleWert<string>(datensatz, "trmk_bez"),

        grps_groesse = this._ErmittleWert<string>(datensatz, "grps_groesse"),
        grps_druck = this._ErmittleWert<string>(datensatz, "grps_druck"),

        sais_bez = this._ErmittleWert<string>(datensatz, "sais_bez"),

        bestand = this._ErmittleWert<int>(datensatz, "Menge"),
        dispo = this._ErmittleWert<int>(datensatz, "Dispo"),
        manuell = this._ErmittleWert<bool>(datensatz, "Manuell"),

        pmap_deldat = this._ErmittleWert<DateTime?>(datensatz, "pmap_deldat"),
        pmap_deleditor = this._ErmittleWert<Int16?>(datensatz, "pmap_deleditor"),
        aaus_bild_name = this._ErmittleWert<string>(datensatz, "aaus_bild_name"),
        pmap_key_fili = this._ErmittleWert<Int32>(datensatz, "arvk_key_fili"),
        pmap_reduziert = this._ErmittleWert<Boolean>(datensatz, "pmap_reduziert"),
      };

      // Position fields are set last through the virtual hook, so the active override decides
      // whether they come from the row or are generated.
      this._SetzePmaWerte(datensatz, ausgabe);

      return ausgabe;
    }

    /// <summary>
    /// By default the position key, editor, edit date, new price and new calculation come from the
    /// row's stored pmap columns, and only the header key comes from the instance.
    /// </summary>
    protected virtual void _SetzePmaWerte(IDataRecord datensatz, PreismodulArtikel pma)
    {
      pma.pmap_key_pmak = this._KeyPmak;
      pma.pmap_key_pmap = this._ErmittleWert<Int32>(datensatz, "pmap_key_pmap");

      pma.pmap_editor = this._ErmittleWert<Int16>(datensatz, "pmap_editor");
      pma.pmap_editdat = this._ErmittleWert<DateTime>(datensatz, "pmap_editdat");
      pma.pmap_vk_neu = this._ErmittleWert<decimal>(datensatz, "pmap_vk_neu");
      pma.pmap_kalkulation_neu = this._ErmittleWert<decimal>(datensatz, "pmap_kalkulation_neu");
    }
  }
}
