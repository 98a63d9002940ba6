/*
 * Holds a code and value pair; ToString renders it as "Code: x Value: y".
 */
namespace ElvoNex.Implementationen
{
    public class FbapiErgebnis
    {
        public string code { get; set; }
        public string value { get; set; }

        public override string ToString()
        {
            return string.Format("Code: {0} Value: {1}", code, value);
        }
    }
}
