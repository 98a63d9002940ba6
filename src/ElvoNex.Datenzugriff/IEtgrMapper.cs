/*
 * Adds a check whether an Etgr entry exists for a category and a label name.
 */
using GlobaleDefinitionen;

namespace ElvoNex.Datenzugriff
{
    public interface IEtgrMapper : IDatenMapper<Etgr>
    {
        bool PruefeObEtgrEintragExistiert(ServerParameter serverParameter, string kategorie, string etikettBezeichnung);
    }
}
