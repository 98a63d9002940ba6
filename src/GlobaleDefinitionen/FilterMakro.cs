using System.Collections.Generic;

namespace GlobaleDefinitionen
{
    /// <summary>Ein gespeicherter Filter (als JSON, etwa in pmak_filter): seine Filterkriterien.</summary>
    public class FilterMakro
    {
        public List<Filterkriterium> Filter { get; set; }
    }
}
