using System.IO;
using System.Runtime.Serialization;

namespace GlobaleDefinitionen
{
    /// <summary>Tiefe Kopie eines Objekts ueber den DataContractSerializer, so wie es auch ueber WCF reist.</summary>
    public class ObjektKopierer : IObjektKopierer
    {
        public T KopiereObjekt<T>(T objekt)
        {
            if (objekt == null)
            {
                return objekt;
            }
            var serializer = new DataContractSerializer(objekt.GetType());
            using (var strom = new MemoryStream())
            {
                serializer.WriteObject(strom, objekt);
                strom.Position = 0;
                return (T)serializer.ReadObject(strom);
            }
        }
    }
}
