/*
 * Makes a copy of a value by serializing it to JSON with System.Text.Json and parsing it back, so
 * only what that serializer writes and reads is carried over.
 */
using System.Text.Json;

namespace SerializeBasic
{
    public class StaticUtilityManager
    {
        public static T JsonSerializerClone<T>(T src)
        {
            var jsonString = System.Text.Json.JsonSerializer.Serialize(src);
            return System.Text.Json.JsonSerializer.Deserialize<T>(jsonString);
        }

    }
}
