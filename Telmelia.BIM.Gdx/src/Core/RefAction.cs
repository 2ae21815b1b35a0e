// ReSharper disable once CheckNamespace
namespace Telmelia.BIM.Gdx.Core
{
    /// <summary>
    /// Passes data by reference so that the callee can change it in place.
    /// </summary>
    public delegate void RefAction<T>(ref T data);
}
