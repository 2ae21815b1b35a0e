namespace Telmelia.BIM.Gdx.LibTessDotNet
{
    /// <summary>The winding rule used for tesselation.</summary>
    internal enum WindingRule
    {
        /// <summary>Odd winding rule. Filling the area if (winding NUMBER) % 2 = 1.</summary>
        EvenOdd = 0,

        /// <summary>Non-Zero winding rule. Filling the area if winding # != 0.</summary>
        NonZero = 1,

        /// <summary>Positive winding rule. Filling the area if winding # &gt; 0.</summary>
        Positive = 2,

        /// <summary>Negative winding rule Filling the area if winding # &lt; 0.</summary>
        Negative = 3,

        /// <summary>Abs(winding NUMBER) &gt;= 2. Filling the area if |winding #| &gt;= 2.</summary>
        AbsGeqTwo = 4
    }
}
