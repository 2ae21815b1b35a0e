using System;
using Newtonsoft.Json;

namespace Telmelia.BIM.Shared.Serialization.Json
{
    public sealed class JsonDeserializer : IDeserializer
    {
        /// <summary>
        /// Deserializes a data model from the specified json data
        /// </summary>
        /// <param name="data">Data to parse</param>
        public T Deserialize<T>(
                        string data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // Newtonsoft returns null or default(T) for input such as "null" or an empty string
            // instead of throwing.
            return JsonConvert.DeserializeObject<T>(data);
        }
    }
}
