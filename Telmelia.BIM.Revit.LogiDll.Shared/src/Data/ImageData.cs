using System.Runtime.Serialization;

namespace Telmelia.BIM.Revit.LogiDll.Shared.Data
{
    /// <summary>
    /// Specify the format of an image. Used in transmission of images.
    /// </summary>
    [DataContract]
    public enum ImageType
    {
        /// <summary>
        /// Unknown is the default value, so an ImageData whose type was never set reports Unknown.
        /// </summary>
        [EnumMember]
        Unknown,

        [EnumMember]
        Png,

        [EnumMember]
        Jpeg,

        [EnumMember]
        Emf,

        [EnumMember]
        Svg,

        /// <summary>
        /// Windows metafile, as the V2 API renders its plain drawings.
        /// </summary>
        [EnumMember]
        Wmf,

        [EnumMember]
        Bmp
    }

    /// <summary>
    /// Represents an image file that is used as a preview image of an elevation.
    /// </summary>
    [DataContract]
    public sealed class ImageData
    {
        /// <summary>
        /// Tells the reader how to interpret ImageContent, which holds the encoded file bytes
        /// themselves.
        /// </summary>
        [DataMember]
        public ImageType ImageType { get; set; }

        [DataMember]
        public byte[] ImageContent { get; set; }
    }
}
