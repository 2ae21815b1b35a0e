namespace Telmelia.Framework.Translation.Core.Impl
{
    /// <summary>
    /// Defines the <see cref="DatIndexEntry" />
    /// </summary>
    internal class DatIndexEntry
    {
        /// <summary>
        /// Gets or sets the value of the TextType
        /// </summary>
        public byte TextType { get; set; }

        /// <summary>
        /// Gets or sets the value of the VendorId
        /// </summary>
        public int VendorId { get; set; }

        /// <summary>
        /// Gets or sets the value of the Index1
        /// </summary>
        public int Index1 { get; set; }

        /// <summary>
        /// Gets or sets the value of the Index2
        /// </summary>
        public int Index2 { get; set; }

        /// <summary>
        /// Gets or sets the value of the StringLength
        /// </summary>
        public int StringLength { get; set; }

        /// <summary>
        /// Gets or sets the value of the Index3
        /// </summary>
        public string Index3 { get; set; }

        /// <summary>
        /// Gets or sets the value of the Subtype
        /// </summary>
        public byte Subtype { get; set; }

        /// <summary>
        /// Gets or sets the value of the Seekpos
        /// </summary>
        public int Seekpos { get; set; }
    }
}
