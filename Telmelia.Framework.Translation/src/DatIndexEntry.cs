/*
 * Holds one index record read by DatSourceReader from the binary translation data.
 */
namespace Telmelia.Framework.Translation
{
    internal class DatIndexEntry
    {
        public byte TextType { get; set; }

        public int VendorId { get; set; }

        public int Index1 { get; set; }

        public int Index2 { get; set; }

        public int StringLength { get; set; }

        public string Index3 { get; set; }

        public byte Subtype { get; set; }

        /// <summary>
        /// Absolute stream position of the entry's text: the stored offset plus the header's text
        /// offset.
        /// </summary>
        public int Seekpos { get; set; }
    }
}
