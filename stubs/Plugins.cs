// Stand-ins for two plug-ins the scripts call: JsonFx.Json.JsonWriter.Serialize, handed on to
// System.Text.Json, and ArabicSupport.ArabicFixer.Fix, plain, since no language the game lists
// reaches it.
namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value) { return System.Text.Json.JsonSerializer.Serialize(value); }
    }
}

namespace ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str) { return str; }
    }
}
