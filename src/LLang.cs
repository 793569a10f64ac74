/*
 * The language table, read from resources/data/Lang.xml in this form:
 * <lang>
 *   <item key="text in the code">its translation</item>
 * </lang>
 * Trans gives a text's translation, or the text itself where the table has none.
 */
using System.Collections.Generic;
using System.Xml.Linq;

public static class LLang
{
    private static Dictionary<string, string> m_strings = new Dictionary<string, string>();

    public static void InitLangString(string xml)
    {
        var strings = new Dictionary<string, string>();
        foreach (var item in XElement.Parse(xml).Elements("item"))
        {
            strings[item.GetAttrString("key")] = item.Value;
        }
        m_strings = strings;
    }

    public static string Trans(string text)
    {
        string value;
        return m_strings.TryGetValue(text, out value) ? value : text;
    }

    public static string TransFormat(string format, params object[] args)
    {
        return string.Format(Trans(format), args);
    }
}
