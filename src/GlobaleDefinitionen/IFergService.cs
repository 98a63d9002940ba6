namespace GlobaleDefinitionen
{
    /// <summary>Die Listeneinstellungen (ferg).</summary>
    public interface IFergService : IImplementation<Ferg>
    {
        /// <summary>Die Spalten der Listeneinstellung keyFerg des Listentyps, soweit der Listentyp sie kennt.</summary>
        System.Collections.ObjectModel.ObservableCollection<Ferg> HoleAlleFuer(ServerParameter parameter, string listentyp, int keyFerg);
    }
}
