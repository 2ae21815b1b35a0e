using System;
using Newtonsoft.Json;

namespace Telmelia.BIM.Shared.Serialization.Json
{
    public sealed class JsonSerializer : ISerializer
    {
        /// <summary>
        /// Serializes the specified data model to json
        /// </summary>
        /// <param name="dataModel">Data model to serialize</param>
        public string Serialize<T>(
                        T dataModel)
        {
            if (dataModel == null)
            {
                throw new ArgumentNullException(nameof(dataModel));
            }

            // Default Newtonsoft settings are used, so the output is compact and carries no type
            // names.
            return JsonConvert.SerializeObject(dataModel);
        }
    }
}
