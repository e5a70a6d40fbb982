using JalvoTo.Models;
using Newtonsoft.Json;

namespace JalvoTo
{
    public static class Utilities
    {
        /// <summary>
        /// The error report's body: the exception model as indented JSON.
        /// </summary>
        public static string GetJsonString(ResendableExceptionModel exception)
        {
            return JsonConvert.SerializeObject(exception, Formatting.Indented);
        }
    }
}
