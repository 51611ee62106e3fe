/*
 * Checks the translation table I18n.json against everything that can ask it for a key. It collects
 * keys from string literals in the src and start sources, and from values held in the data JSON
 * files or built from their names and IDs. Each key must resolve to a string under en. Every
 * language listed in LanguageButton's Langs must then carry each en text, non-empty where en is,
 * with the same placeholders, and must build. Failures are gathered into one list, so a single run
 * reports every gap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The texts: every key that src, the start's layout and data/ lead the code to read is in each language the code
/// offers.</summary>
public class I18nTests
{
    [Fact]
    public void EveryKeyTheCodeReadsIsInEveryLanguageTable()
    {
        // Paths are relative to the folder DataLoader.FindRoot returns: I18n.json sits inside it,
        // and src and start are its siblings.
        var data = DataLoader.FindRoot();
        var src = Path.Combine(data, "..", "src");
        var json = JObject.Parse(File.ReadAllText(Path.Combine(data, "I18n.json")));
        // Reads the language codes out of LanguageButton.cs as text: the first Langs initializer,
        // then each quoted string between its braces. The pattern needs the initializer's exact
        // spacing; with no match the list is empty and no language is checked.
        var langs = Regex.Matches(Regex.Match(File.ReadAllText(Path.Combine(src, "LanguageButton.cs")), @"Langs = new List<string>\(\) \{(.*?)\}").Groups[1].Value, "\"(.*?)\"").Select(m => m.Groups[1].Value).ToList();
        // Walk flattens en into paths such as "item.name.type0[3].name". Joined by newlines, one
        // multiline regex can test a key against all of them at once.
        var en = Walk(json["en"], "").ToList();
        var paths = string.Join("\n", en.Select(e => e.path));
        var missing = new List<string>();

        // Keys written in src: literal, or built from a prefix and a value ("champion." + name, $"news.{key}.ask"); and the
        // labels' keys that the start's layout gives (SceneBuilder.Labels, the New Game+ captions).
        foreach (var file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Concat(Directory.GetFiles(Path.Combine(data, "..", "start"), "*.cs")))
            foreach (var line in File.ReadLines(file).Where(l => !l.TrimStart().StartsWith("//")))
                foreach (Match m in Regex.Matches(line, @"\$?""((?:[^""\\]|\\.)*)"""))
                {
                    // Each interpolation hole becomes a NUL marker, so $"news.{key}.ask" becomes
                    // "news.\0.ask".
                    var key = Regex.Replace(m.Groups[1].Value, @"\{[^}]*\}", "\0");
                    // Only lowercase-first strings with a dot or bracket after the first segment
                    // count as keys. File names ending .tfm, .mtfm or .bytes have the same shape,
                    // so they are skipped; "slot_mgmtb.tfm" would otherwise be taken as a key.
                    if (!Regex.IsMatch(key, @"^[a-z][a-z0-9_]*[.\[][a-z0-9_.\[\]\0-]*$") || Regex.IsMatch(key, @"\.(tfm|mtfm|bytes)$")) continue;
                    // A hole matches any text without a dot. A key ending in "." or "_" is a
                    // prefix joined to a value, so "champion." becomes champion\.[^.\[]+ and needs
                    // at least one more character.
                    var rx = Regex.Escape(key).Replace("\0", "[^.]*") + (key.EndsWith(".") || key.EndsWith("_") ? @"[^.\[]+" : "");
                    // The key may start at a path's start or after a dot, and end at its end or
                    // before a dot or bracket. It can therefore name an object or the tail of a
                    // longer path.
                    if (!Regex.IsMatch(paths, @"(^|\.)" + rx + @"($|[.\[])", RegexOptions.Multiline)) missing.Add($"{key} ({Path.GetFileName(file)})");
                }

        // Keys held in data/ (team and league names), and keys built from its names and IDs.
        var keys = Directory.GetFiles(data, "*.json", SearchOption.AllDirectories).Where(f => !f.EndsWith("I18n.json"))
            .SelectMany(f => ((JContainer)JToken.Parse(File.ReadAllText(f))).Descendants().OfType<JValue>())
            .Select(v => v.Value as string).Where(s => s != null && Regex.IsMatch(s, @"^[a-z][a-z0-9_]*(\.[a-z0-9_]+)+$")).ToList();
        // Expands a data-relative pattern (directory plus file wildcard) and returns, as text,
        // every token the JSONPath select yields in each matching file.
        IEnumerable<string> Names(string file, string select) => Directory.GetFiles(Path.Combine(data, Path.GetDirectoryName(file)), Path.GetFileName(file))
            .SelectMany(f => JToken.Parse(File.ReadAllText(f)).SelectTokens(select)).Select(t => t.ToString());
        foreach (var n in Names("Game/Champions/*.json", "Name").Select(n => n.ToLowerInvariant()))
            keys.AddRange(new[] { $"champion.{n}", $"champion.desc.detail.{n}", $"champion.desc.skill.{n}.normal", $"champion.desc.skill.{n}.ult" });
        keys.AddRange(Names("Career/Sponser.json", "Data[*].Key").Select(n => $"sponser.name.{n}"));
        keys.AddRange(Names("Career/Property.json", "Properties[*].Name").SelectMany(n => new[] { $"athlete.property.{n}.name", $"athlete.property.{n}.desc" }));
        keys.AddRange(Names("Config.json", "Recruits[*].Name").SelectMany(n => new[] { $"recruit.type.{n}.name", $"recruit.type.{n}.desc", $"recruit.type.{n}.progress" }));
        // Pairs each equipment list with its index, so Headset IDs give item.name.type0[id] keys
        // and Uniform IDs give type3 keys.
        foreach (var (type, i) in new[] { "Headset", "Controller", "Chair", "Uniform" }.Select((t, i) => (t, i)))
            keys.AddRange(Names("Config.json", type + "[*].ID").SelectMany(id => new[] { $"item.name.type{i}[{id}].name", $"item.name.type{i}[{id}].cond" }));
        foreach (var up in Directory.GetFiles(Path.Combine(data, "Career"), "Upgrade*.json").Select(f => JObject.Parse(File.ReadAllText(f))))
        {
            // The Type string is parsed to UpgradeType and ToType gives the key prefix; the desc
            // key has Level appended, so level 2 gives "<prefix>.desc2".
            var type = Enum.Parse<UpgradeType>((string)up["Type"]).ToType();
            keys.AddRange(new[] { type + ".name", type + ".desc" + up["Level"] });
        }
        // A path that is missing, or that names an object instead of a text, counts as missing.
        missing.AddRange(keys.Where(k => json["en"].SelectToken(k)?.Type != JTokenType.String));

        // Each language has every text of en, not empty where en is not, with the same placeholders, and each builds.
        foreach (var lang in langs)
            foreach (var (path, text) in en.Where(e => e.token is JValue).Select(e => (e.path, (string)e.token)))
            {
                // A language absent from the table gives null here and is reported for every path.
                var other = json[lang]?.SelectToken(path);
                // Placeholders are compared as a sorted list of {word} and [word] tokens, so their
                // order within a translation may differ from en.
                var placeholders = (string s) => string.Join(" ", Regex.Matches(s, @"\{\w+\}|\[\w+\]").Select(m => m.Value).Order());
                if (other?.Type != JTokenType.String || (text != "" && (string)other == "") || placeholders(text) != placeholders((string)other))
                    missing.Add($"{lang}: {path}");
                else
                    new I18nString(path, new I18nTable(json, lang)).Build();
            }
        Assert.Empty(missing);
    }

    /// <summary>
    /// Pre-order depth-first walk that yields the root under the empty path. Object members are
    /// joined with a dot and array items get [index], so nested arrays give paths like "a[0][1]".
    /// </summary>
    static IEnumerable<(string path, JToken token)> Walk(JToken token, string path)
    {
        yield return (path, token);
        var children = token is JObject o ? o.Properties().Select(p => (path == "" ? p.Name : path + "." + p.Name, p.Value))
            : token is JArray a ? a.Select((t, i) => ($"{path}[{i}]", t)) : Enumerable.Empty<(string, JToken)>();
        foreach (var (p, t) in children)
            foreach (var w in Walk(t, p)) yield return w;
    }
}
