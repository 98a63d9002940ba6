namespace ElvoNex.Datenzugriff
{
    /// <summary>
    /// Die Joins, die die Filter der Retourenuebersicht ueber rvwp hinaus brauchen: den Retourenbeleg (rvwb) zur Retourennummer
    /// fuer den Veroeffentlicher (rvwb_editor). Keine dieser Spalten ist auf einer verschluesselten Datenbank verschluesselt.
    /// </summary>
    public class FilterJoinsRvwp
    {
        public FilterJoinsRvwp(bool istDieDbVerschluesselt)
        {
            IstDieDbVerschluesselt = istDieDbVerschluesselt;
        }

        public bool IstDieDbVerschluesselt { get; private set; }

        public string ErstelleJoins()
        {
            return @"
  LEFT JOIN dbo.rvwb ON rvwb_mandant = rvwp_mandant AND rvwb_retourennummer = rvwp_retourennummer";
        }
    }
}
