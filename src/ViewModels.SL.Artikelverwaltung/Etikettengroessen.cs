using System;
using System.Runtime.Serialization;
using GlobaleDefinitionen;

namespace ViewModels.SL.Artikelverwaltung
{
    /// <summary>
    /// Eine Groesse eines Artikels mit ihren Etikettgroessen US, UK und EU (aetg) und, je Kategorie,
    /// der laufenden Nummer der Groesse im gewaehlten Etikett (etgr_lfdnr).
    /// </summary>
    [DataContract]
    public class Etikettengroessen : AbbildungBasis
    {
        public const string KategorieUs = "US";
        public const string KategorieUk = "UK";
        public const string KategorieEu = "EU";

        [DataMember] public byte PosRef { get; set; }
        [DataMember] public string Groesse { get; set; }
        [DataMember] public string EtikettUs { get; set; }
        [DataMember] public string EtikettUk { get; set; }
        [DataMember] public string EtikettEu { get; set; }
        [DataMember] public byte LaufendeNummerUs { get; set; }
        [DataMember] public byte LaufendeNummerUk { get; set; }
        [DataMember] public byte LaufendeNummerEu { get; set; }

        /// <summary>Die Etikettgroesse der Kategorie (US, UK, EU; gross oder klein); zu einer anderen Kategorie null.</summary>
        public string ErmittleEtikettenBezeichnung(string kategorie)
        {
            switch (_Normiere(kategorie))
            {
                case KategorieUs: return EtikettUs;
                case KategorieUk: return EtikettUk;
                case KategorieEu: return EtikettEu;
                default: return null;
            }
        }

        /// <summary>Die laufende Nummer der Groesse im Etikett der Kategorie; zu einer anderen Kategorie 0.</summary>
        public byte ErmittleLaufendeNummer(string kategorie)
        {
            switch (_Normiere(kategorie))
            {
                case KategorieUs: return LaufendeNummerUs;
                case KategorieUk: return LaufendeNummerUk;
                case KategorieEu: return LaufendeNummerEu;
                default: return 0;
            }
        }

        public override string Key
        {
            get { return PosRef.ToString(); }
        }

        private static string _Normiere(string kategorie)
        {
            return (kategorie ?? string.Empty).Trim().ToUpperInvariant();
        }
    }
}
