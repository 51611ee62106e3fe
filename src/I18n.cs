/*
 * Loads a JSON text asset of localized strings, finds the shared I18n component by tag, and
 * renders keyed or template strings into text. I18n.Table wraps the section for the current
 * Language preference in an I18nTable. I18nString looks a key up in that table and splits the
 * label into Token subclasses at brace, bracket and dollar markers. It then joins what each token
 * builds and passes the result through Korean.ReplaceJosa.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class I18n : MonoBehaviour
{
    static I18n i18n;

    /// <summary>
    /// Caches the component on the object tagged I18n. The Unity bool test on the cache treats a
    /// destroyed component as absent. Outside play mode, or with no tagged object, it returns null.
    /// </summary>
    public static I18n Info
    {
        get
        {
            if (i18n) return i18n;
            if (!Application.isPlaying) return null;
            var go = GameObject.FindGameObjectWithTag("I18n");
            if (!go)
                return null;
            else
                return i18n = go.GetComponent<I18n>();
        }
    }

    public TextAsset Json;
    JObject parsed;

    public void Awake()
    {
        parsed = JObject.Parse(Json.text);
    }

    public JArray Names => parsed["names"] as JArray;

    /// <summary>
    /// Counts the names held in the global store's NameData, not the names array in the JSON.
    /// </summary>
    public int NameCount
    {
        get
        {
            var names = Store.Global.Get<NameData>().Names;
            return names.Count;
        }
    }

    /// <summary>
    /// Built anew on each read, so a change to the Language preference takes effect at once; the
    /// preference defaults to en.
    /// </summary>
    public I18nTable Table
    {
        get
        {
            var lang = FileHandler.GetPrefsString("Language", "en");
            return new (parsed, lang);
        }
    }
}

class Token
{
    protected readonly string data;

    public Token(string data)
    {
        this.data = data;
    }

    public virtual string Build(System.Text.StringBuilder builder, I18nTable table, Dictionary<string, string> param)
    {
        return data;
    }
}

class VarToken : Token
{
    public VarToken(string data) : base(data) { }

    public override string Build(System.Text.StringBuilder builder, I18nTable table, Dictionary<string, string> param)
    {
        if(param != null && param.ContainsKey(data))
            return param[data];
        return data;
    }
}

class I18nToken : Token
{
    public I18nToken(string data) : base(data) { }

    public override string Build(System.Text.StringBuilder builder, I18nTable table, Dictionary<string, string> param)
    {
        // Uses the parameter value as a table key and builds that string with the same parameters.
        if(param != null && param.ContainsKey(data))
        {
            var str = new I18nString(param[data], table);
            return str.Build(param);
        }
        return data;
    }
}

class KeyToken : Token
{
    public KeyToken(string data) : base(data) { }

    public override string Build(System.Text.StringBuilder builder, I18nTable table, Dictionary<string, string> param)
    {
        var str = new I18nString(data, table);
        return str.Build(param);
    }
}

public class I18nString
{
    readonly string key;
    readonly I18nTable table;
    readonly bool isTemplate;

    public I18nString(string key, I18nTable table, bool isTemplate = false)
    {
        this.key = key;
        this.table = table;
        this.isTemplate = isTemplate;
    }

    public string Build()
    {
        return Build(new ());
    }

    /// <summary>
    /// Worked example: label You have {count}, with count set to 5. The opening brace flushes You
    /// have as a plain Token and enters state 1. The closing brace flushes count as a VarToken, so
    /// the output is You have 5.
    /// </summary>
    public string Build(Dictionary<string, string> param)
    {
        if (table == null) return "";

        var label = isTemplate ? key : table.Get(key);
        var builder = new System.Text.StringBuilder();
        var tokens = new List<Token>();
        // 0 : string
        // 1 : var
        // 2 : i18n
        // 3 : key
        // 4 : special char
        var state = 0;
        foreach (var c in label)
        {
            if (c == '{')
            {
                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 1;
            }
            else if (c == '}')
            {
                // A closing brace is valid only in state 1; after a dollar sign the state is 11,
                // so it throws there too.
                if (state != 1)
                    throw new InvalidOperationException();
                
                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 0;
            }
            else if (c == '[' && state < 10)
            {
                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 2;
            }
            else if (c == ']' && state < 10)
            {
                if (state != 2)
                    throw new InvalidOperationException();

                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 0;
            }
            else if (c == '<' && state >= 10)
            {
                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 3;
            }
            else if (c == '>' && state >= 10)
            {
                tokens.Add(CreateToken(builder.ToString(), state % 10));
                builder.Clear();
                state = 0;
            }
            // 특수 문자
            else if (state == 4)
            {
                tokens.Add(CreateToken(c.ToString(), state));
                builder.Clear();
                state = 0;
            }
            else if (c == '$')
            {
                // A dollar sign adds 10 to the state, which turns square brackets into plain text
                // and enables angle brackets. In $<key$>, the state is 3 after the <, so the >
                // only acts after a second dollar sign, which then flushes key as a KeyToken.
                state = (state % 10) + 10;
            }
            else
            {
                builder.Append(c);
            }
        }
        // Trailing text is flushed with the current state, so an unclosed {name still becomes a
        // VarToken.
        if (builder.Length > 0)
            tokens.Add(CreateToken(builder.ToString(), state % 10));
        builder.Clear();
        foreach(var token in tokens)
        {
            builder.Append(token.Build(builder, table, param));
        }

        return Postprocess(builder.ToString());
    }

    Token CreateToken(string str, int state)
    {
        if (state == 0)
            return new Token(str);
        else if (state == 1)
            return new VarToken(str);
        else if (state == 2)
            return new I18nToken(str);
        else if (state == 3)
            return new KeyToken(str);
        else
            throw new InvalidOperationException();
    }

    string Postprocess(string str)
    {
        return Korean.ReplaceJosa(str);
    }
}
