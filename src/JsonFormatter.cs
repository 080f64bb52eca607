using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Indents a JSON text through Json.NET; strings that look like dates are kept as written.
/// </summary>
public static class JsonFormatter
{
    public static string PrettyPrint(string json)
    {
        var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
        return JToken.ReadFrom(reader).ToString(Formatting.Indented);
    }
}
