/*
 * Extends the article holer with a stored procedure that takes a time range, Aq and Prof ranges
 * and a temp table name. The three-argument Execute stores istNeuerArtikel, and that flag decides
 * how the key and edit fields of each article are filled. For new articles the parent's numbering
 * and stamping is reused. Otherwise the stored values are read back from the record. In both cases
 * profitability, abverkaufsquote and the three prof_ value columns are then read.
 */
using System;
using System.Data;

using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class AusfuehrerPmaProfUndAqHoler : AusfuehrerPmaArtikelHoler, IAusfuehrerPmaProfUndAqHoler
  {
    /// <summary>
    /// Only the three-argument Execute changes this, so a new instance starts at false.
    /// </summary>
    private bool _IstNeuerArtikel;

    public AusfuehrerPmaProfUndAqHoler()
    { }

    public AusfuehrerPmaProfUndAqHoler(IAbfragenAusfuehrer abfragenAusfuehrer)
      : base(abfragenAusfuehrer)
    { }

    protected override void _SetzeSpAufruf()
    {
      this._SpAufruf = "[dbo].[AddProfAndAqToAktionsArtikelliste]";
    }

    public PreismodulArtikelErgebnis Execute(ServerParameter serverParameter, PreismodulArtikelHolenParameter parameter, bool istNeuerArtikel)
    {
      // Stored before base.Execute so the flag is already set when _SetzePmaWerte reads it.
      this._IstNeuerArtikel = istNeuerArtikel;
      return base.Execute(serverParameter, parameter);
    }

    protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, PreismodulArtikelHolenParameter buchungsparameter)
    {
      this._Editor = serverParameter.Editor;
      // Repeated because this override replaces the parent's; the counter again starts at 1 for
      // each call.
      this._InitialisiereKeys(buchungsparameter);

      return new IDataParameter[]
      { this._Abfrage.ErzeugeParameter("@viMandant", serverParameter.Mandant),
        this._Abfrage.ErzeugeParameter("@vdVon", buchungsparameter.ZeitraumVon),
        this._Abfrage.ErzeugeParameter("@vdBis", buchungsparameter.ZeitraumBis),
        this._Abfrage.ErzeugeParameter("@vnAqVon", buchungsparameter.AqVon),
        this._Abfrage.ErzeugeParameter("@vnAqBis", buchungsparameter.AqBis),
        this._Abfrage.ErzeugeParameter("@vnProfVon", buchungsparameter.ProfVon),
        this._Abfrage.ErzeugeParameter("@vnProfBis", buchungsparameter.ProfBis),
        this._Abfrage.ErzeugeParameter("@vcTabname", buchungsparameter.TempTabName)
      };
    }


    protected override void _SetzePmaWerte(IDataRecord datensatz, PreismodulArtikel pma)
    {
      // Fills the key and edit fields first; the values read below are read the same way for new
      // and existing articles.
      this._TragePmaWerteEin(datensatz, pma);
      pma.profitability = this._ErmittleWert<decimal>(datensatz, "profitability");
      pma.abverkaufsquote = this._ErmittleWert<decimal>(datensatz, "abverkaufsquote");

      pma.prof_btekwert = _ErmittleWert<decimal>(datensatz, "prof_btekwert");
      pma.prof_ekwert = _ErmittleWert<decimal>(datensatz, "prof_ekwert");
      pma.prof_vkwert = _ErmittleWert<decimal>(datensatz, "prof_vkwert");
    }

    private void _TragePmaWerteEin(IDataRecord datensatz, PreismodulArtikel pma)
    {
      if (this._IstNeuerArtikel)
      {
        // New articles get a running position, the current editor and time, and prices from the
        // arvk_ columns.
        base._SetzePmaWerte(datensatz, pma);
        return;
      }

      // Only the _KeyPmak comes from this instance; position, editor, date and prices are taken
      // from the record as stored.
      pma.pmap_key_pmak = this._KeyPmak;
      pma.pmap_key_pmap = this._ErmittleWert<Int32>(datensatz, "pmap_key_pmap");

      pma.pmap_editor = this._ErmittleWert<Int16>(datensatz, "pmap_editor");
      pma.pmap_editdat = this._ErmittleWert<DateTime>(datensatz, "pmap_editdat");
      pma.pmap_vk_neu = this._ErmittleWert<decimal>(datensatz, "pmap_vk_neu");
      pma.pmap_kalkulation_neu = this._ErmittleWert<decimal>(datensatz, "pmap_kalkulation_neu");
    }
  }
}
