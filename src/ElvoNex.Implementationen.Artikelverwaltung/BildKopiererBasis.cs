/*
 * Copies article images that changed since the last export run into target folders.
 * KopiereBilderFuer stops early for a full export (no last run time) or when there is no export
 * data. Otherwise it stores its arguments in fields, resolves the image path, checks that the
 * image and transfer paths exist, loads image records edited since the last run, and passes each
 * article that has images to the subclass. Subclasses choose the per-article work and the source
 * and target file names, and call _KopiereBild, which copies only existing files newer than the
 * last run.
 */
using System;
using System.Collections.Generic;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Interfaces;
using GlobaleDefinitionen;
using GlobaleDefinitionen.Extensions;
using System.Linq;
using System.Globalization;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung
{
  /// <summary>
  /// The generic parameter lets subclasses read their own article fields, while this base class
  /// needs only the keys, ident number and image count.
  /// </summary>
  public abstract class BildKopiererBasis<T> : IBildKopierer<T> where T : IExportArtikelFuerBildKopierer
  {
    #region Felder

    protected readonly IBildpfadOrganisator _BildpfadOrganisator;
    protected readonly IShbiService _ShbiService;
    protected readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;
    protected readonly IDateiBasisOperationen _DateiBasisOperationen;

    /// <summary>
    /// These fields are reset by _Uebernehme on each call, except _Bildpfad, which is resolved only
    /// while empty and then kept for later calls on the same instance.
    /// </summary>
    protected ServerParameter _ServerParameter;
    protected IList<T> _Exportdaten;
    protected DateTime _LetzteAusfuehrung;
    protected string _Transferpfad;
    protected string _Bildpfad;
    protected IList<Shbi> _NeueOsBilder;

    #endregion

    #region Konstruktoren

    /// <summary>
    /// Wires up the concrete service implementations; the other constructor accepts replacements.
    /// </summary>
    protected BildKopiererBasis()
      : this(new BildpfadOrganisator(), new ShbiImplementation(), new VerzeichnisBasisOperationen(),
             new DateiBasisOperationen())
    { }

    protected BildKopiererBasis(IBildpfadOrganisator bildpfadOrganisator, IShbiService shbiService,
                                IVerzeichnisBasisOperationen verzeichnisBasisOperationen,
                                IDateiBasisOperationen dateiBasisOperationen)
    {
      _BildpfadOrganisator = bildpfadOrganisator;
      _ShbiService = shbiService;
      _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
      _DateiBasisOperationen = dateiBasisOperationen;
    }

    #endregion

    #region Implementierung von IBildKopierer<T>

    /// <summary>
    /// The steps must run in this order, because the path check and the record query read the
    /// fields that _Uebernehme sets.
    /// </summary>
    public void KopiereBilderFuer(ServerParameter serverParameter, IList<T> exportDaten,
                                  DateTime? letzteausfuehrung, string transferPfad)
    {
      // A null last run time counts as a full export, and no images are copied for it.
      if (_BilderNichtKopieren(exportDaten, letzteausfuehrung))
        return;

      _Uebernehme(serverParameter, exportDaten, letzteausfuehrung, transferPfad);

      _ErmittleBildpfad();

      // Each invalid path has already been logged, so returning here is the only other effect.
      if (!_PfadeSindGueltig())
        return;

      _KopiereBilder();
    }

    private void _KopiereBilder()
    {
      // The record list must be loaded before the article loop, because
      // _ErmittleNeueOnlineshopbilderFuer filters it for each article.
      _ErmittleListeNeuerOnlineshopbilder();

      foreach (var artikel in _ErmittleExportArtikel())
        _KopiereBilderFuerArtikel(artikel);
    }

    #endregion

    #region Protected Methods

    protected abstract void _KopiereBilderFuerArtikel(T artikel);

    private void _ErmittleListeNeuerOnlineshopbilder()
    {
      // This selects records edited at or after the last run whose image name is neither null nor
      // empty.
      var filter = new List<Filterkriterium>
                     {
                       Filterkriterium.FilterkriteriumFuer<Shbi>(Filtertyp.Datenbank, Operator.GroesserGleich,
                                                               s => s.shbi_editdat, _LetzteAusfuehrung),
                       Filterkriterium.FilterkriteriumFuer<Shbi>(Filtertyp.Datenbank, Operator.IstNichtNull, 
                                                                 s => s.shbi_bildname, string.Empty),
                       Filterkriterium.FilterkriteriumFuer<Shbi>(Filtertyp.Datenbank, Operator.Ungleich, 
                                                                 s => s.shbi_bildname, string.Empty)
                     };

      _NeueOsBilder = _ShbiService.HoleAlleFuerFilter(_ServerParameter, filter);
    }

    protected virtual IList<T> _ErmittleExportArtikel()
    {
      // Articles with zero images are skipped entirely.
      return _Exportdaten.Where(x => x.AnzahlBilder > 0).ToList();
    }
    
    protected virtual IList<Shbi> _ErmittleNeueOnlineshopbilderFuer(T artikel)
    {
      // A record belongs to an article only when both keys match, and the results are ordered by
      // image number.
      var bilder = _NeueOsBilder.Where(x => x.shbi_key_agru.Equals(artikel.KeyAgru) && x.shbi_key_aaus.Equals(artikel.KeyAaus))
                                .OrderBy(x => x.shbi_bildnr).ToList();
      
      if (bilder.Any())
        return bilder;

      // If no records changed, default records are built for image numbers 1 to AnzahlBilder.
      return _ErstelleOnlineshopbilderFuer(artikel);
    }

    protected virtual IList<Shbi> _ErstelleOnlineshopbilderFuer(T artikel)
    {
      var bilder = new List<Shbi>();

      for (var i = 1; i <= artikel.AnzahlBilder; i++)
        bilder.Add(_ErstelleOnlineshopbildFuer(artikel, i));

      return bilder;
    }

    private Shbi _ErstelleOnlineshopbildFuer(T artikel, int bildnr)
    {
      // Both the image number and the rank use the loop counter, cast to byte.
      return new Shbi
               {
                 shbi_key_agru = artikel.KeyAgru, 
                 shbi_key_aaus = artikel.KeyAaus,
                 shbi_bildnr = (byte)bildnr, 
                 shbi_rang = (byte)bildnr,
                 shbi_bildname = "O" + bildnr + "_" + artikel.IdentNr + artikel.KeyAaus.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + ".jpg"
               };
    }

    protected void _KopiereBild(int bildNr, string bildname)
    {
      // A missing source file or one that has not changed since the last run is skipped silently.
      var quellDatei = _ErmittleQuellDateinameFuer(bildNr, bildname);
      
      if (!_DateiBasisOperationen.ExistiertDieDatei(quellDatei))
        return;

      if (_QuelldateiWurdeNichtGeaendert(quellDatei))
        return;

      _ErstelleZielUndKopiere(bildNr, bildname, quellDatei);
    }

    protected abstract string _ErmittleQuellDateinameFuer(int bildNr, string bildname);

    protected abstract string _ErmittleZielDateinameFuer(int bildNr, string bildname);
    
    /// <summary>
    /// Virtual so subclasses can prepare the target, for example before the copy happens.
    /// </summary>
    protected virtual void _ErstelleZielUndKopiere(int bildNr, string bildname, string quellDatei)
    {
      var zielDatei = _ErmittleZielDateinameFuer(bildNr, bildname);
      
      _DateiBasisOperationen.DateiKopieren(quellDatei, zielDatei);
    }

    private bool _QuelldateiWurdeNichtGeaendert(string datei)
    {
      // The file counts as changed only if it is newer than the last run time; otherwise it is
      // skipped.
      return !_DateiBasisOperationen.IstDieDateiJuengerAls(datei, _LetzteAusfuehrung);
    }

    protected string _ErmittlePfadFuerBildNr(int bildNr)
    {
      // For bildNr 3 the result is the image path followed by "web3\".
      return _Bildpfad.AddBackslash() + "web" + bildNr + "\\";
    }

    protected bool _PfadeSindGueltig()
    {
      // Both paths are checked before returning, so an error is logged for each invalid one.
      var bildpfadIstGueltig = _PfadIstGueltig(_Bildpfad);

      if (!bildpfadIstGueltig)
        LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Bildpfad ist ungültig: " + _Bildpfad,
                                        _ServerParameter.UserId, "SchaufensterBildKopierer");

      var transferpfadIstGueltig = _PfadIstGueltig(_Transferpfad);

      if (!transferpfadIstGueltig)
        LogSchreiber.SchreibeLogEintrag(LogLevel.Error, "Transferpfad ist ungültig: " + _Transferpfad,
                                        _ServerParameter.UserId, "SchaufensterBildKopierer");

      return bildpfadIstGueltig && transferpfadIstGueltig;
    }

    protected bool _PfadIstGueltig(string pfad)
    {
      // A null or empty path fails before the directory lookup is made.
      return !string.IsNullOrEmpty(pfad) && _VerzeichnisBasisOperationen.ExistiertDasVerzeichnis(pfad);
    }

    protected void _ErmittleBildpfad()
    {
      if (string.IsNullOrEmpty(_Bildpfad))
        _Bildpfad = _BildpfadOrganisator.ErmittleBildpfad(_ServerParameter);
    }

    protected void _Uebernehme(ServerParameter serverParameter, IList<T> exportDaten, 
                               DateTime? letzteausfuehrung, string transferPfad)
    {
      _ServerParameter = serverParameter;
      _Exportdaten = exportDaten;
      // A null value is replaced by a fixed early date, so every file and record counts as newer.
      _LetzteAusfuehrung = letzteausfuehrung == null ? new DateTime(1900, 1, 1) : letzteausfuehrung.Value;
      _Transferpfad = transferPfad;
    }

    protected virtual bool _BilderNichtKopieren(IEnumerable<T> exportDaten, DateTime? letzteausfuehrung)
    {
      // Virtual so subclasses can add further reasons to skip copying.
      return _IstVollstaendigerExport(letzteausfuehrung) || _KeineExportdatenVorhanden(exportDaten);
    }

    protected bool _KeineExportdatenVorhanden(IEnumerable<T> exportDaten)
    {
      return exportDaten == null || !exportDaten.Any();
    }

    protected bool _IstVollstaendigerExport(DateTime? letzteausfuehrung)
    {
      return letzteausfuehrung == null;
    }

    #endregion
  }
}
