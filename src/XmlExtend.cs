/*
 * Extension methods that read a named child element (GetBool, GetString, GetInt) or attribute (the
 * GetAttr methods) of an XElement, with a fallback default. A missing node returns the default;
 * for numbers and booleans, text that fails to parse does too.
 */
using System;
using System.Xml.Linq;

static class XmlExtend
{
    public static bool GetBool(this XElement node, string elementsName, bool defaultValue = false)
    {
        XElement element = node.Element(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        bool value;
        // bool.TryParse accepts "true" or "false" in any letter case, but "1" or "yes" fail and
        // give defaultValue.
        if (bool.TryParse(element.Value, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public static int GetAttrInt(this XElement node, string elementsName, int defaultValue = 0)
    {
        XAttribute element = node.Attribute(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        int value;
        // Text such as "abc" or "3000000000" (beyond int range) fails TryParse and returns
        // defaultValue.
        if (int.TryParse(element.Value, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public static bool GetAttrBool(this XElement node, string elementsName, bool defaultValue = false)
    {
        XAttribute element = node.Attribute(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        bool value;
        if (bool.TryParse(element.Value, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public static string GetAttrString(this XElement node, string elementsName, string defaultValue = null)
    {
        // A null default becomes the empty string, so the result is never null; an attribute that
        // exists but is empty still returns "" rather than the default.
        if (defaultValue == null)
        {
            defaultValue = string.Empty;
        }
        XAttribute element = node.Attribute(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        return element.Value;
    }

    public static string GetString(this XElement node, string elementsName, string defaultValue = null)
    {
        if (defaultValue == null)
        {
            defaultValue = string.Empty;
        }
        // Element returns the first child with this name, so later duplicates are ignored.
        XElement element = node.Element(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        return element.Value;
    }

    public static int GetInt(this XElement node, string elementsName, int defaultValue = 0)
    {
        XElement element = node.Element(elementsName);
        if (element == null)
        {
            return defaultValue;
        }
        int value;
        if (int.TryParse(element.Value, out value))
        {
            return value;
        }
        return defaultValue;
    }
}
