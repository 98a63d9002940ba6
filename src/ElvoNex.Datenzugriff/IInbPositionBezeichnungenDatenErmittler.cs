using System.Collections.Generic;
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    /// <summary>Liest die Stammdaten, mit denen die Positionen eines Kassenimports fuer die Anzeige ergaenzt werden.</summary>
    public interface IInbPositionBezeichnungenDatenErmittler
    {
        FehlerObjekt AktuelleFehlermeldungen { get; }
        IList<Fili> Filialen { get; }
        IList<Pers> Personal { get; }
        IList<Kass> Kassen { get; }
        IList<Kabk> Kabk { get; }
        IList<Kund> Kunden { get; }
        IList<Mwst> Mwst { get; }
        IList<Mwkz> Mwkz { get; }
        void ErmittleFuer(ServerParameter serverParameter, IList<InbPosition> inbPositionen);
    }
}
