/*
 * Reads a stream into a read-only list of ObjElement items.
 */
using System.Collections.Generic;
using System.IO;

namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Reader
{
    public interface IWavefrontObjReader
    {
        IReadOnlyList<ObjElement> Read(Stream stream);
    }
}
