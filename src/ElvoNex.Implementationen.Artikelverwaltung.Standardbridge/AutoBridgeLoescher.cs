/*
 * Deletes a Standardbridge import record. For a Brik that is not yet imported, it first removes
 * its Brie rows and then the Brik row. It always removes the image folder, the CSV file and its
 * .OLD copy under the transfer path read from option 5002. Loesche sets the resource culture from
 * the request language first, so any ErgebnisFehler messages thrown later are localized. Failures
 * surface only as exceptions: the returned Ergebnis is a success whenever Loesche returns
 * normally.
 */
using System;
using ElvoNex.GlobaleDefinitionen.Artikelverwaltung.Backend;
using ElvoNex.Implementationen.Buchungen;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;
using Implementationen;

namespace ElvoNex.Implementationen.Artikelverwaltung.Standardbridge
{
  public class AutoBridgeLoescher : IAutoBridgeLoescher
  {
    /// <summary>
    /// Services are held for the object's lifetime; the parameterless constructor creates the
    /// concrete ones, while the second accepts substitutes.
    /// </summary>
    private readonly IBrieService _BrieImplementation;
    private readonly IBrikService _BrikImplementation;
    private readonly IOptiService _OptiImplementation;
    private readonly IDateiBasisOperationen _DateiBasisOperationen;
    private readonly IWinWaResourcenManager _ResourcenManager;

    public AutoBridgeLoescher()
      : this(
        new BrieImplementation(), new BrikImplementation(), new OptiImplementation(), new DateiBasisOperationen(),
        new WinWaResourcenManager())
    {
    }

    public AutoBridgeLoescher(IBrieService brieService, IBrikService brikService, IOptiService optiService,
      IDateiBasisOperationen dateiBasisOperationen, IWinWaResourcenManager resourcenManager)
    {
      _BrieImplementation = brieService;
      _BrikImplementation = brikService;
      _OptiImplementation = optiService;
      _DateiBasisOperationen = dateiBasisOperationen;
      _ResourcenManager = resourcenManager;
    }

    public Ergebnis Loesche(ServerParameter serverParameter, Brik brik)
    {
      _ResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);

      // Database rows are handled first, so a failed delete throws before any file is touched.
      _LoescheDatenbankEintraege(serverParameter, brik);
      _LoescheDateien(serverParameter, brik);

      return Ergebnis.Erfolg();
    }

    public void LoescheBilder(string bilderVerzeichnis)
    {
      // A missing folder is skipped instead of being passed to VerzeichnisLoeschen, which is
      // called with true.
      if (_DateiBasisOperationen.ExistiertDasVerzeichnis(bilderVerzeichnis))
      {
        _DateiBasisOperationen.VerzeichnisLoeschen(bilderVerzeichnis, true);
      }
    }

    private void _LoescheDatenbankEintraege(ServerParameter serverParameter, Brik brik)
    {
      // Records already marked as imported keep their database rows; only their files are removed
      // by Loesche.
      if (brik.brik_importstatus == (byte)ImportStatus.IstImportiert)
      {
        return;
      }

      // Brie rows that point to the key through brie_key_brik are removed before the Brik row with
      // the same key.
      _LoescheAusBrie(serverParameter, brik.brik_key_brik);
      _LoescheAusBrik(serverParameter, brik.brik_key_brik);
    }

    private void _LoescheDateien(ServerParameter serverParameter, Brik brik)
    {      
      // Throws when option 5002 is empty, which also stops the image, CSV and .OLD deletions that
      // follow.
      string iposTransferPfad = _ErmittleTransferPfad(serverParameter);

      _LoescheBilder(iposTransferPfad);
      _LoescheCsvDatei(iposTransferPfad, brik.brik_dateiname);
      _LoescheCsvDateiOld(iposTransferPfad, brik.brik_dateiname);
    }

    private void _LoescheCsvDatei(string iposTransferPfad, string csvDateiname)
    {
      string pfad = _DateiBasisOperationen.FuegeZusammen(iposTransferPfad, csvDateiname);

      _DateiBasisOperationen.DateiLoeschen(pfad);
    }

    private void _LoescheCsvDateiOld(string iposTransferPfad, string csvDateiname)
    {
      // The Old folder is created here, so it exists afterwards even when no .OLD file was
      // present.
      string iposOldPfad = _ErmittleUndErstelleOldPfad(iposTransferPfad);
      string dateiname = _DateiBasisOperationen.AendereDateiExtension(csvDateiname, ".OLD");
      string pfad = _DateiBasisOperationen.FuegeZusammen(iposOldPfad, dateiname);

      _DateiBasisOperationen.DateiLoeschen(pfad);
    }

    private string _ErmittleUndErstelleOldPfad(string iposTransferPfad)
    {
      string standardbridgePfad = _DateiBasisOperationen.FuegeZusammen(iposTransferPfad, "Standardbridge");
      string iposOldPfad = _DateiBasisOperationen.FuegeZusammen(standardbridgePfad, "Old");

      _DateiBasisOperationen.ErstelleVerzeichnis(iposOldPfad);

      return iposOldPfad;
    }

    private void _LoescheBilder(string iposTransferPfad)
    {
      // Images are expected in the subfolder Standardbridge\Bilder joined to the transfer path.
      string bilderVerzeichnis = _DateiBasisOperationen.FuegeZusammen(iposTransferPfad, @"Standardbridge\Bilder");

      LoescheBilder(bilderVerzeichnis);
    }

    private void _LoescheAusBrik(ServerParameter serverParameter, int keyBrik)
    {
      FehlerObjekt fehlerobjekt = _BrikImplementation.LoescheFuerFilter(serverParameter,
        Filterkriterium.FilterkriterienFuer(Filtertyp.Gleich, Operator.Gleich, "brik_key_brik", keyBrik));

      // Any error reported by the filter delete becomes a localized ErgebnisFehler, which aborts
      // Loesche.
      if (fehlerobjekt.HatFehler())
      {
        throw new ErgebnisFehler(_ResourcenManager["Fehler_beim_Loeschen_aufgetreten"]);
      }
    }

    private void _LoescheAusBrie(ServerParameter serverParameter, int keyBrik)
    {
      FehlerObjekt fehlerobjekt = _BrieImplementation.LoescheFuerFilter(serverParameter,
        Filterkriterium.FilterkriterienFuer(Filtertyp.Gleich, Operator.Gleich, "brie_key_brik", keyBrik));

      if (fehlerobjekt.HatFehler())
      {
        throw new ErgebnisFehler(_ResourcenManager["Fehler_beim_Loeschen_aufgetreten"]);
      }
    }

    private string _ErmittleTransferPfad(ServerParameter serverParameter)
    {
      string transferPfad = _OptiImplementation.HoleStringWertMitDefault(serverParameter, 5002, string.Empty);

      if (String.IsNullOrEmpty(transferPfad))
      {
        throw new ErgebnisFehler(_ResourcenManager["KeinTransferpfadvorhanden"]);
      }

      // The directory is created before the path is returned, so the later joins and deletes work
      // on an existing folder.
      _DateiBasisOperationen.ErstelleVerzeichnis(transferPfad);

      return transferPfad;
    }
  }
}
