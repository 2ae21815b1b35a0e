// Replacement for Xbim.Common.Step21 (not the real Xbim library): the header section of a STEP physical file.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Xbim.Common.Step21
{
    public sealed class StepFileHeader
    {
        public StepFileDescription FileDescription { get; set; } = new StepFileDescription();

        public StepFileName FileName { get; set; } = new StepFileName(DateTime.Now);

        public StepFileSchema FileSchema { get; set; } = new StepFileSchema("IFC4");
    }

    /// <summary>
    /// FILE_DESCRIPTION: the informal description (e.g. the model view definition) and the
    /// implementation level.
    /// </summary>
    public sealed class StepFileDescription
    {
        public IList<string> Description { get; set; } = new List<string>();

        public string ImplementationLevel { get; set; } = "2;1";
    }

    /// <summary>
    /// FILE_NAME: name, time stamp, authors, organisations, preprocessor and originating system (the
    /// authorisation is written empty). Fields left empty are filled from the editor credentials when the
    /// file is saved.
    /// </summary>
    public sealed class StepFileName
    {
        public StepFileName(DateTime timeStamp)
        {
            TimeStamp = timeStamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string Name { get; set; } = string.Empty;

        public string TimeStamp { get; set; }

        public IList<string> AuthorName { get; set; } = new List<string>();

        public IList<string> Organization { get; set; } = new List<string>();

        public string PreprocessorVersion { get; set; } = string.Empty;

        public string OriginatingSystem { get; set; } = string.Empty;
    }

    /// <summary>
    /// FILE_SCHEMA: the names of the schemas the data section follows.
    /// </summary>
    public sealed class StepFileSchema
    {
        public StepFileSchema(string schema)
        {
            Schemas = new List<string> { schema };
        }

        public IList<string> Schemas { get; }
    }
}
