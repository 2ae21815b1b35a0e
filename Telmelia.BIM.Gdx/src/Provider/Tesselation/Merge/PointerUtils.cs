/*
 * Swaps two variables in place through references, using a temporary copy.
 */
namespace Telmelia.BIM.Gdx.Provider.Tesselation.Merge
{
  public static class PointerUtils
  {
    public static void Swap<T>(ref T x, ref T y)
    {
      T temp = y;
      y = x;
      x = temp;
    }
  }
}
