/*
 * WCF service operations for file handling. One checks that the drive holding a transfer path has
 * enough free space, and the other writes an uploaded image byte array to a path. Both catch any
 * exception and turn it into an Ergebnis through _BehandleException, so callers receive a failure
 * result instead of a fault.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using ElvoNex.FTP;
using ElvoNex.Resourcen;
using GlobaleDefinitionen;

namespace Implementationen
{
  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
  public class DateiUploadImplementation : BehandleErgebnisExceptionBasis, IDateiUploadService
  {
    private readonly IDateiBasisOperationen _DateiBasisOperationen;
    private readonly IWinWaResourcenManager _WinWaResourcenManager;
    /// <summary>
    /// Required free space in bytes: 20,000,000,000.
    /// </summary>
    const long _MinimaleFreiePlatzAufTransferLaufwerkInByte=20000000000L;

    public DateiUploadImplementation():this(new DateiBasisOperationen(),new WinWaResourcenManager())
    {
    }

    public DateiUploadImplementation(IDateiBasisOperationen dateiBasisOperationen,IWinWaResourcenManager winWaResourcenManager)
    {
      _DateiBasisOperationen = dateiBasisOperationen;
      _WinWaResourcenManager = winWaResourcenManager;
    }

    [OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
    public Ergebnis PruefeLaufwerksFreiePlatz(ServerParameter serverParameter,string iposTransferpfad)
    {
      try
      {
        // Sets the culture first so the failure text read from the resource manager comes in the
        // caller's language.
        _WinWaResourcenManager.SetzeKulturAusSprache(serverParameter.Sprache);
        string laufwerkname=_DateiBasisOperationen.HolePfadWurzel(iposTransferpfad); 
        var laufwerkeInfos=_DateiBasisOperationen.HoleAlleLaufwerkeInfos();
        // The path root is compared by exact name with each drive's Name. More than one match
        // makes SingleOrDefault throw, which ends in the catch block.
        var transferLaufwerk=laufwerkeInfos.SingleOrDefault(x => x.Name == laufwerkname);
        // An unknown drive counts as zero free bytes and therefore fails the check.
        long aktuellerFreierPlatzAufLaufwerk=transferLaufwerk!=null ? transferLaufwerk.TotalFreeSpace : 0;
        
        if (aktuellerFreierPlatzAufLaufwerk < _MinimaleFreiePlatzAufTransferLaufwerkInByte)
        {
        	      return Ergebnis.Fehlschlag(_WinWaResourcenManager["KeinFreiePlatzAufLaufwerkVorhanden"]);
        }
        return Ergebnis.Erfolg();
      }
      catch (Exception ex)
      {
        return _BehandleException(serverParameter, ex);
      }
    }

		/// <summary>
		/// lädt die zu hochgeladene Datei am IBS
		/// </summary>
		/// <param name="dateinameMitPfad">Datenpfad mit Dateinamen</param>
		/// <param name="dateiInhalt">Datei als Bytearray</param>
		/// <param name="dateiIstVeraltet">wenn nur eine digitale Bildart hinterlegt wird, würde die Datei ImageTmp von der näschten gewählte Bildart die Datei überschreiben. 
		///								  Um dies zu verhindern ist die alte Datei zu löschen</param>
		[OperationBehavior(Impersonation = ImpersonationOption.Allowed)]
		public Ergebnis LadeBildDateiHoch(ServerParameter serverParameter, string dateinameMitPfad, byte[] dateiInhalt, bool dateiIstVeraltet)
		{
			try
			{
				if (_DateiBasisOperationen.ExistiertDieDatei(dateinameMitPfad))
				{
					// An existing file is deleted only when the caller marks it as outdated;
					// otherwise it stays and the write goes to that same file.
					if( dateiIstVeraltet )
						_DateiBasisOperationen.DateiLoeschen(dateinameMitPfad);
				}
				_DateiBasisOperationen.SchreibeUndFuegeByteArrayInDatei(dateinameMitPfad, dateiInhalt);
				return Ergebnis.Erfolg();
			}
			catch (Exception ex)
			{
				return _BehandleException(serverParameter, ex);
			}
		}
  }
}
