/*
 * Plain data holder pairing an int KeyAgru with a byte KeyAaus.
 */
namespace Implementationen
{
  public  class ArtikelKeys
    {
        public int KeyAgru { set; get; }

        public byte KeyAaus { set; get; }
    }
}
