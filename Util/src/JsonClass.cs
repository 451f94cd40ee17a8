using Newtonsoft.Json;

namespace Util
{
    public class JsonClass
    {
        /// <summary>
        /// The object read from json, or null when it can't be parsed.
        /// </summary>
        public static T JsonToObj<T>(string json, JsonSerializerSettings settings) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Obj2Json(object obj, JsonSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }
    }
}
