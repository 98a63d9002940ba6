using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Die EK/VK-Preise eines Artikels (je Filiale und Groesse) und seine Rabattkalkulation.</summary>
    [DataContract]
    public class Artikelpreise : AbbildungBasis, IArtikelpreise
    {
        public Artikelpreise()
        {
            Preise = new ObservableCollection<PreisPosition>();
        }

        [DataMember] public ObservableCollection<PreisPosition> Preise { get; set; }
        [DataMember] public IList<RabattKalkulationPosition> RabattListe { get; set; }
        [DataMember] public bool GroessengangHatSichGeaendert { get; set; }
        [DataMember] public bool PreiseNichtSpeichern { get; set; }
        [DataMember] public bool PreisAusAktionNehmen { get; set; }

        /// <summary>
        /// Der Preis der Filiale und Groesse: zuerst genau (arvk_key_fili, arvk_pos_ref), dann fuer alle Groessen (pos_ref 0),
        /// dann fuer alle Filialen (key_fili 0), zuletzt der erste Preis; je Stufe der mit dem spaetesten arvk_ab.
        /// </summary>
        public PreisPosition ErmittleArtikelpreisFuer(int keyFili, byte posRef)
        {
            var preise = (Preise ?? new ObservableCollection<PreisPosition>()).Where(x => x != null && x.Vk != null && x.Ek != null).ToList();
            return _Finde(preise, x => x.Vk.arvk_key_fili == keyFili && x.Vk.arvk_pos_ref == posRef)
                   ?? _Finde(preise, x => x.Vk.arvk_key_fili == keyFili && x.Vk.arvk_pos_ref == 0)
                   ?? _Finde(preise, x => x.Vk.arvk_key_fili == 0 && x.Vk.arvk_pos_ref == posRef)
                   ?? _Finde(preise, x => x.Vk.arvk_key_fili == 0 && x.Vk.arvk_pos_ref == 0)
                   ?? preise.FirstOrDefault();
        }

        private static PreisPosition _Finde(IEnumerable<PreisPosition> preise, System.Func<PreisPosition, bool> bedingung)
        {
            return preise.Where(bedingung).OrderByDescending(x => x.Vk.arvk_ab).FirstOrDefault();
        }
    }
}
