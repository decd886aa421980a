// Replacement for the ES3 save package: keys and values in the JSON file SaveFile.es3 of the
// working folder, read and written at each call, so that a save lasts from one run to the next.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES3
{
    const string path = "SaveFile.es3";

    static JsonObject Read() => File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();

    public static bool KeyExists(string key) => Read().ContainsKey(key);

    public static T Load<T>(string key) =>
        (Read()[key] ?? throw new KeyNotFoundException("Key \"" + key + "\" was not found in " + path)).Deserialize<T>();

    public static void Save<T>(string key, T value)
    {
        JsonObject save = Read();
        save[key] = JsonSerializer.SerializeToNode(value);
        File.WriteAllText(path, save.ToJsonString());
    }

    public static void DeleteKey(string key)
    {
        JsonObject save = Read();
        save.Remove(key);
        File.WriteAllText(path, save.ToJsonString());
    }
}
