/*
 * Creates a uniquely named global temporary table through a stored procedure and returns its name
 * in the result. _ErzeugeParameter generates the name and _ErzeugeRueckgabewert reads it back from
 * the field. Both must therefore run in that order on the same instance.
 */
using System;
using System.Data;

using ElvoNex.Datenzugriff;
using GlobaleDefinitionen;

namespace Implementationen
{
  public class AusfuehrerPmaTempTabErsteller : SpAusfuehrerBasis<PreismodulArtikelHolenParameter, PreismodulArtikelErgebnis>, IAusfuehrerPmaTempTabErsteller
  {
    private String _TempTabName;
    /// <summary>
    /// Replaceable GUID source; internal, so code in the same assembly can supply a fixed value and
    /// get a predictable table name.
    /// </summary>
    internal Func<Guid> _Guid = () => Guid.NewGuid();
    
    public AusfuehrerPmaTempTabErsteller()
    { }

    public AusfuehrerPmaTempTabErsteller(IAbfragenAusfuehrer abfragenAusfuehrer)
      : base(abfragenAusfuehrer)
    { }

    protected override void _SetzeSpAufruf()
    {
      this._SpAufruf = "[dbo].[CreateCursorAgruListe]";
    }

    protected override IDataParameter[] _ErzeugeParameter(ServerParameter serverParameter, PreismodulArtikelHolenParameter buchungsparameter)
    {
      // The ## prefix makes a SQL Server global temporary table visible to other sessions; the
      // GUID suffix keeps concurrent calls from using the same name.
      this._TempTabName = String.Format("##crsAgruListe_{0}", this._Guid());

      return new IDataParameter[]
      { 
        this._Abfrage.ErzeugeParameter("@vcArtikelCursor", this._TempTabName)
      };
    }

    /// <summary>
    /// A failure yields a result that holds the exception message and no table name.
    /// </summary>
    protected override PreismodulArtikelErgebnis _VerarbeiteFehler(Exception exception)
    {
      var ergebnis = new PreismodulArtikelErgebnis();
      ergebnis.Fehler = new FehlerObjekt();
      ergebnis.Fehler.Add(exception.Message);
      return ergebnis;
    }

    protected override PreismodulArtikelErgebnis _ErzeugeRueckgabewert()
    {
      return new PreismodulArtikelErgebnis()
      { TempTabName = this._TempTabName };
    }
  }
}
