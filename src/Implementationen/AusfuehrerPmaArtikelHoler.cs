/*
 * Builds the parameter list for the stored procedure that creates an action article list and turns
 * each returned record into a PreismodulArtikel. _ErzeugeParameter keeps the editor and sets up
 * the keys before it returns the parameters, so _SetzePmaWerte can later stamp every article with
 * the inherited _KeyPmak, a running position, the editor, the current time, and the new price and
 * markup read from arvk_neu and arvk_aufs.
 */
using System;
using System.Data;

using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class AusfuehrerPmaArtikelHoler : AusfuehrerPmaVorhandeneAktionArtikelHoler, IAusfuehrerPmaArtikelHoler
  {
    /// <summary>
    /// Running position given to each article; after _InitialisiereKeys the first record gets 1,
    /// the second 2, and so on.
    /// </summary>
    private int _KeyPmap;
    /// <summary>
    /// Kept from the server parameters so every article can be stamped with it; protected so the
    /// derived holer can set it too.
    /// </summary>
    protected Int16 _Editor;

    public AusfuehrerPmaArtikelHoler()
    { }

    public AusfuehrerPmaArtikelHoler(IAbfragenAusfuehrer abfragenAusfuehrer)
      : base(abfragenAusfuehrer)
    { }

    protected override void _SetzeSpAufruf()
    {
      this._SpAufruf = "[dbo].[CreateAktionsArtikelListe_IPOS]";
    }

    protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, PreismodulArtikelHolenParameter buchungsparameter)
    {
      this._Editor = serverParameter.Editor;
      // Runs while the parameters are built, so editor and counter are already set before any
      // record is filled.
      this._InitialisiereKeys(buchungsparameter);

      return new IDataParameter[]
      { this._Abfrage.ErzeugeParameter("@Mandant", serverParameter.Mandant),
        this._Abfrage.ErzeugeParameter("@Where", buchungsparameter.Where),
        this._Abfrage.ErzeugeParameter("@AbesFilialFilter", buchungsparameter.AbesFili),
        this._Abfrage.ErzeugeParameter("@OhneBestandLaden", buchungsparameter.OhneBestandLaden),
        this._Abfrage.ErzeugeParameter("@PmakVon", buchungsparameter.PmakVon),
        this._Abfrage.ErzeugeParameter("@PmakBis", buchungsparameter.PmakBis),
        this._Abfrage.ErzeugeParameter("@vcTabname", buchungsparameter.TempTabName)
      };
    }


    protected override void _InitialisiereKeys(PreismodulArtikelHolenParameter buchungsparameter)
    {
      base._InitialisiereKeys(buchungsparameter);
      // Set after the base call, so the numbering starts again at 1 on every initialisation.
      this._KeyPmap = 1;
    }

    protected override void _SetzePmaWerte(IDataRecord datensatz, PreismodulArtikel pma)
    {
      pma.pmap_key_pmak = this._KeyPmak;
      // Post-increment: this article takes the current value and the next one gets one more.
      pma.pmap_key_pmap = this._KeyPmap++;

      pma.pmap_editor = this._Editor;
      pma.pmap_editdat = DateTime.Now;
      pma.pmap_vk_neu = this._ErmittleWert<decimal>(datensatz, "arvk_neu");
      pma.pmap_kalkulation_neu = this._ErmittleWert<decimal>(datensatz, "arvk_aufs");
    }
  }
}
