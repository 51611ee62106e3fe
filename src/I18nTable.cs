/*
 * Wraps one language's section of the localization JSON and resolves paths in it with SelectToken.
 * Paths that start with a backtick instead index the global NameData names, so `3 reads Names[3].
 */
using Newtonsoft.Json.Linq;

public class I18nTable
{
    readonly JToken data;

    public I18nTable(JObject table, string lang)
    {
        data = table.GetValue(lang);
    }

    public void ChangeName(string path, string name)
    {
        var id = int.Parse(path.Substring(1));
        Store.Global.Get<NameData>().Names[id] = name;
    }

    public int GetSize(string path)
    {
        // Backtick paths have no array size and yield 0.
        if (path.Length > 0 && path[0] == '`')
            return 0;
        else if (data is null) return 0;
        else
        {
            try
            {
                var tkn = data.SelectToken(path);
                return (tkn as JArray)?.Count ?? 0;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
    }

    public string Get(string path)
    {
        if (path is null) return "";
        else if (path.Length > 0 && path[0] == '`')
        {
            var it = int.Parse(path.Substring(1));
            return Store.Global.Get<NameData>().Names[it];
        }
        else if (data is null) return "";
        else
        {
            try
            {
                var tkn = data.SelectToken(path);
                // Missing tokens, non-string tokens and bad paths all yield an empty string, as
                // does a language absent from the JSON.
                if (tkn is null || tkn.Type != JTokenType.String)
                    return "";
                return tkn.ToString();
            }
            catch (System.Exception)
            {
                return "";
            }
        }
    }
}
