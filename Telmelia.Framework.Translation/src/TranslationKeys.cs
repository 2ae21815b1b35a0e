namespace Telmelia.Framework.Translation
{
    /// <summary>
    /// The named translation keys; each key is its path below TranslationKeys, e.g.
    /// "Export.Dxf.Header".
    /// </summary>
    public static class TranslationKeys
    {
        /// <summary>
        /// The nested class names only mirror the key strings. Renaming a class leaves its key
        /// unchanged, and the key string is what must match the entries in the sources.
        /// </summary>
        public static class CreateMode
        {
            public static class AttributeDescription
            {
                /// <summary>
                /// Each key is a single shared instance, created when its containing class is first
                /// used.
                /// </summary>
                public static readonly TranslationKey DescriptionName = new TranslationKey("CreateMode.AttributeDescription.DescriptionName");
                public static readonly TranslationKey DescriptionDescription = new TranslationKey("CreateMode.AttributeDescription.DescriptionDescription");
                public static readonly TranslationKey DescriptionRemarks = new TranslationKey("CreateMode.AttributeDescription.DescriptionRemarks");
                public static readonly TranslationKey ElevationInformation = new TranslationKey("CreateMode.AttributeDescription.ElevationInformation");
            }

            public static class Header
            {
                public static readonly TranslationKey Grid = new TranslationKey("CreateMode.Header.Grid");
            }
        }

        public static class Dialog
        {
            /// <summary>
            /// Window and Windows are separate key prefixes. Moving a key between them changes the
            /// string the sources are asked for.
            /// </summary>
            public static class Window
            {
                public static readonly TranslationKey ConfirmDialog = new TranslationKey("Dialog.Window.ConfirmDialog");
            }

            public static class Windows
            {
                public static readonly TranslationKey Abort = new TranslationKey("Dialog.Windows.Abort");
                public static readonly TranslationKey DoNotShowAgain = new TranslationKey("Dialog.Windows.DoNotShowAgain");
                public static readonly TranslationKey Reset = new TranslationKey("Dialog.Windows.Reset");
            }
        }

        public static class Export
        {
            public static class Dxf
            {
                /// <summary>
                /// The full path keeps this key apart from CreateMode.Header, even though both use
                /// the name Header.
                /// </summary>
                public static readonly TranslationKey Header = new TranslationKey("Export.Dxf.Header");
                public static readonly TranslationKey ExportTypes = new TranslationKey("Export.Dxf.ExportTypes");
                public static readonly TranslationKey GeneralView = new TranslationKey("Export.Dxf.GeneralView");
                public static readonly TranslationKey Elevation = new TranslationKey("Export.Dxf.Elevation");
                public static readonly TranslationKey HorizontalSection = new TranslationKey("Export.Dxf.HorizontalSection");
                public static readonly TranslationKey VerticalSection = new TranslationKey("Export.Dxf.VerticalSection");
                public static readonly TranslationKey Interior = new TranslationKey("Export.Dxf.Interior");
                public static readonly TranslationKey Exterior = new TranslationKey("Export.Dxf.Exterior");
                public static readonly TranslationKey Perspective = new TranslationKey("Export.Dxf.Perspective");
                public static readonly TranslationKey GlassRepresentation = new TranslationKey("Export.Dxf.GlassRepresentation");
                public static readonly TranslationKey SplitGlassSize = new TranslationKey("Export.Dxf.SplitGlassSize");
                public static readonly TranslationKey ActualGlassSize = new TranslationKey("Export.Dxf.ActualGlassSize");
            }
        }
    }
}
