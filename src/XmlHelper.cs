/*
 * Converts lists, dictionaries and scalar values to and from LINQ to XML through extension methods
 * on XElement. Each list or dictionary writer appends one child element with the caller's name and
 * fills it. The matching loader finds the first child with that name, clears the target collection
 * and refills it from that child's elements, so a missing child yields an empty collection. Items
 * implementing IXml serialize themselves through SaveToXml and LoadFromXml, while other values
 * travel as element text or as key and value attributes. The typed loaders skip text that does not
 * parse, but duplicate dictionary keys still throw.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public static class XmlHelper
{
    /// <summary>
    /// Items are written in list order, each as the element its SaveToXml returns, under a new
    /// child named name. An empty list still writes an empty child, which LoadIXmlList reads back
    /// as an empty list.
    /// </summary>
    public static void AddIXmlList<TType>(this XElement parentelement, List<TType> list, string name) where TType : IXml, new()
    {
        XElement xml = new XElement(name);
        parentelement.Add(xml);

        foreach (var item in list)
        {
            xml.Add(item.SaveToXml());
        }
    }

    /// <summary>
    /// Every child element of the named section is loaded into a newly constructed TType, whatever
    /// its tag, which is why new() is required. Because the list is cleared first, a missing
    /// section leaves it empty rather than unchanged.
    /// </summary>
    public static void LoadIXmlList<TType>(this XElement parentelement, List<TType> list, string name) where TType : IXml, new()
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        foreach (var s in xml.Elements())
        {
            TType d = new TType();
            d.LoadFromXml(s);
            list.Add(d);
        }
    }

    /// <summary>
    /// The key travels as a dictionarykey attribute on the item's own element. SaveToXml must
    /// therefore not add an attribute of that name itself, because XElement.Add throws on a
    /// duplicate attribute name.
    /// </summary>
    public static void SaveIXmlDictionary<TType>(this XElement parentelement, Dictionary<string, TType> data, string name) where TType : IXml
    {
        XElement xml = new XElement(name);
        parentelement.Add(xml);

        foreach (var item in data)
        {
            XElement element = item.Value.SaveToXml();

            AddNewAttribute(element, item.Key, "dictionarykey");

            xml.Add(element);
        }
    }

    public static void LoadIXmlDictionary<TType>(this XElement parentelement, Dictionary<string, TType> dictionary, string name) where TType : IXml, new()
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var s in xml.Elements())
        {
            // A missing dictionarykey attribute yields the empty-string default. Such elements are
            // still passed to LoadFromXml but are then dropped by the check below.
            string key = s.LoadStringAttribute("dictionarykey");
            TType d = new TType();
            d.LoadFromXml(s);
            if (!string.IsNullOrEmpty(key))
            {
                // A key repeated in the XML makes Add throw ArgumentException, leaving the
                // dictionary partly filled.
                dictionary.Add(key, d);
            }                
        }
    }

    /// <summary>
    /// Each item becomes an entry element holding item.ToString(), so a null item throws. Numbers
    /// are formatted in the current culture, the same culture the Load*List parsers below use.
    /// </summary>
    public static void AddBuiltInList<TType>(this XElement parentelement, List<TType> list, string name)
    {
        XElement xml = new XElement(name);
        parentelement.Add(xml);

        foreach (var item in list)
        {
            var element = new XElement("entry");
            element.Value = item.ToString();
            xml.Add(element);
        }
    }

    /// <summary>
    /// Entries that bool.TryParse rejects are skipped silently, so the list can come back shorter
    /// than it was written. bool.TryParse ignores case, so both "True" from ToString and "true"
    /// load.
    /// </summary>
    public static void LoadBoolList(this XElement parentelement, List<bool> list, string name)
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        bool b;
        foreach (var s in xml.Elements())
        {
            if (bool.TryParse(s.Value, out b))
            {
                list.Add(b);
            }
        }
    }

    /// <summary>
    /// Same pattern with int parsing: text such as "3.5", or a number beyond the int range, fails
    /// and the entry is dropped.
    /// </summary>
    public static void LoadIntList(this XElement parentelement, List<int> list, string name)
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        int b;
        foreach (var s in xml.Elements())
        {
            if (int.TryParse(s.Value, out b))
            {
                list.Add(b);
            }
        }
    }

    /// <summary>
    /// Same pattern with long parsing; anything outside the long range is dropped.
    /// </summary>
    public static void LoadLongList(this XElement parentelement, List<long> list, string name)
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        long b;
        foreach (var s in xml.Elements())
        {
            if (long.TryParse(s.Value, out b))
            {
                list.Add(b);
            }
        }
    }

    /// <summary>
    /// Parsing uses the current culture, like the ToString in AddBuiltInList. A round trip
    /// therefore needs the same culture on both sides; otherwise "1,5" may fail or read
    /// differently.
    /// </summary>
    public static void LoadFloatList(this XElement parentelement, List<float> list, string name)
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        float b;
        foreach (var s in xml.Elements())
        {
            if (float.TryParse(s.Value, out b))
            {
                list.Add(b);
            }
        }
    }

    /// <summary>
    /// There is no parsing step, so every child element is kept, and an empty element loads as "".
    /// </summary>
    public static void LoadStringList(this XElement parentelement, List<string> list, string name)
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        foreach (var s in xml.Elements())
        {
            list.Add(s.Value);
        }
    }

    public static void LoadEnumList<TType>(this XElement parentelement, List<TType> list, string name) where TType : struct, IConvertible
    {
        XElement xml = parentelement.Element(name);
        list.Clear();
        if (xml == null)
        {
            return;
        }
        object enumvalue;
        foreach (var s in xml.Elements())
        {
            // This overload matches member names case-sensitively and also accepts numeric
            // strings, even numbers that no member defines. Any other text is skipped.
            if (Enum.TryParse(typeof(TType), s.Value, out enumvalue))
            {
                list.Add((TType)enumvalue);
            }
        }
    }

    /// <summary>
    /// XAttribute converts obj to text itself, and a null obj throws. The typed overloads below
    /// call ToString first and land here with a string, so bools are written as "True" or "False".
    /// </summary>
    public static void AddNewAttribute(this XElement element, object obj, string name)
    {
        element.Add(new XAttribute(name, obj));
    }

    public static void AddNewAttribute(this XElement element, bool obj, string name)
    {
        AddNewAttribute(element, obj.ToString(), name);
    }

    public static void AddNewAttribute(this XElement element, int obj, string name)
    {
        AddNewAttribute(element, obj.ToString(), name);
    }

    public static void AddNewAttribute(this XElement element, long obj, string name)
    {
        AddNewAttribute(element, obj.ToString(), name);
    }

    /// <summary>
    /// ToString formats with the current culture, and LoadFloatAttribute parses with the current
    /// culture as well, so values round-trip only when saving and loading share a culture.
    /// </summary>
    public static void AddNewAttribute(this XElement element, float obj, string name)
    {
        AddNewAttribute(element, obj.ToString(), name);
    }

    /// <summary>
    /// Returns defaultvalue both when the attribute is absent and when its text does not parse, so
    /// a caller cannot tell a stored default from a missing or broken one. The int, long and float
    /// loaders below follow the same pattern.
    /// </summary>
    public static bool LoadBoolAttribute(this XElement element, string name, bool defaultvalue = false)
    {
        XAttribute att = element.Attribute(name);
        if (att == null)
        {
            return defaultvalue;
        }
        bool b;

        if (bool.TryParse(att.Value, out b))
        {
            return b;
        }
        return defaultvalue;
    }

    /// <summary>
    /// For example, an attribute "12.5" fails int.TryParse and yields 0 unless the caller passes
    /// another defaultvalue.
    /// </summary>
    public static int LoadIntAttribute(this XElement element, string name, int defaultvalue = 0)
    {
        XAttribute att = element.Attribute(name);
        if (att == null)
        {
            return defaultvalue;
        }
        int b;

        if (int.TryParse(att.Value, out b))
        {
            return b;
        }
        return defaultvalue;
    }

    public static long LoadLongAttribute(this XElement element, string name, long defaultvalue = 0)
    {
        XAttribute att = element.Attribute(name);
        if (att == null)
        {
            return defaultvalue;
        }
        long b;

        if (long.TryParse(att.Value, out b))
        {
            return b;
        }
        return defaultvalue;
    }

    public static float LoadFloatAttribute(this XElement element, string name, float defaultvalue = 0.0f)
    {
        XAttribute att = element.Attribute(name);
        if (att == null)
        {
            return defaultvalue;
        }
        float b;

        if (float.TryParse(att.Value, out b))
        {
            return b;
        }
        return defaultvalue;
    }

    /// <summary>
    /// Unlike the numeric loaders, any present value is returned as is, including an empty string.
    /// Only an absent attribute gives defaultvalue.
    /// </summary>
    public static string LoadStringAttribute(this XElement element, string name, string defaultvalue = "")
    {
        XAttribute att = element.Attribute(name);
        if (att == null)
        {
            return defaultvalue;
        }
        return att.Value;
    }

    #region Dictionary

    /// <summary>
    /// Writes each pair as an entry element with key and value attributes, using the value's
    /// ToString, so a null value throws. This is the layout the Load*Dictionary methods below read
    /// back.
    /// </summary>
    public static void SaveDictionaryToXml<TValue>(this XElement parentelement, Dictionary<string, TValue> data, string name)
    {
        XElement xml = new XElement(name);
        parentelement.Add(xml);

        foreach (var item in data)
        {
            var element = new XElement("entry");
            element.Add(new XAttribute("key", item.Key));
            element.Add(new XAttribute("value", item.Value.ToString()));
            xml.Add(element);
        }
    }

    /// <summary>
    /// Keys are written through ToString, so enum keys appear as member names, which the
    /// LoadEnum*Dictionary methods parse back.
    /// </summary>
    public static void SaveDictionaryToXml<TKey, TValue>(this XElement parentelement, Dictionary<TKey, TValue> data, string name) where TKey : struct, IConvertible
    {
        XElement xml = new XElement(name);
        parentelement.Add(xml);

        foreach (var item in data)
        {
            var element = new XElement("entry");
            element.Add(new XAttribute("key", item.Key.ToString()));
            element.Add(new XAttribute("value", item.Value.ToString()));
            xml.Add(element);
        }
    }

    /// <summary>
    /// Attribute names are matched ignoring case through NameEquals. An entry is added only if its
    /// value attribute parsed, and an entry with no key attribute gets the key "". If both "Key"
    /// and "key" are present, the later one wins.
    /// </summary>
    public static void LoadStringBoolDictionary(this XElement parentelement, Dictionary<string, bool> dictionary, string name)
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            string tempkey = "";
            bool tempvalue = false;
            bool valid = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    tempkey = attr.Value;
                }
                else if (attr.NameEquals("value"))
                {
                    // valid reflects only the last value attribute seen, so a later unparseable
                    // one cancels an earlier good one.
                    valid = bool.TryParse(attr.Value, out tempvalue);

                }
            }
            if (valid)
            {
                // Two entries with the same key, including two with no key at all, make Add throw
                // ArgumentException and stop the load midway.
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }

    /// <summary>
    /// Same as LoadStringBoolDictionary with int values. For example, key="hp" value="10" adds
    /// ("hp", 10), while value="ten" drops the entry.
    /// </summary>
    public static void LoadStringIntDictionary(this XElement parentelement, Dictionary<string, int> dictionary, string name)
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            string tempkey = "";
            int tempvalue = 0;

            bool valid = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    tempkey = attr.Value;
                }
                else if (attr.NameEquals("value"))
                {
                    valid = int.TryParse(attr.Value, out tempvalue);

                }
            }
            if (valid)
            {
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }

    /// <summary>
    /// Same as the int loader, with long parsing.
    /// </summary>
    public static void LoadStringLongDictionary(this XElement parentelement, Dictionary<string, long> dictionary, string name)
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            string tempkey = "";
            long tempvalue = 0;

            bool valid = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    tempkey = attr.Value;
                }
                else if (attr.NameEquals("value"))
                {
                    valid = long.TryParse(attr.Value, out tempvalue);

                }
            }
            if (valid)
            {
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }

    /// <summary>
    /// Same as the int loader, but float parsing depends on the current culture, as it does when
    /// the value is written with ToString.
    /// </summary>
    public static void LoadStringFloatDictionary(this XElement parentelement, Dictionary<string, float> dictionary, string name)
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            string tempkey = "";
            float tempvalue = 0.0f;

            bool valid = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    tempkey = attr.Value;
                }
                else if (attr.NameEquals("value"))
                {
                    valid = float.TryParse(attr.Value, out tempvalue);

                }
            }
            if (valid)
            {
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }

    /// <summary>
    /// There is no validity check: every child becomes an entry, so one with neither attribute adds
    /// ("", ""), and a second such entry throws on the duplicate empty key.
    /// </summary>
    public static void LoadStringStringDictionary(this XElement parentelement, Dictionary<string, string> dictionary, string name)
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            string tempkey = "";
            string tempvalue = "";

            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    tempkey = attr.Value;
                }
                else if (attr.NameEquals("value"))
                {
                    tempvalue = attr.Value;
                }
            }
            dictionary.Add(tempkey, tempvalue);

        }
    }

    /// <summary>
    /// validkey is set to true when the entry must be skipped, either because the key is not a
    /// parsable TType or because the value is not a bool. An entry with no key attribute keeps
    /// default(TType), the enum's 0 value, and is added if its value is fine.
    /// </summary>
    public static void LoadEnumBoolDictionary<TType>(this XElement parentelement, Dictionary<TType, bool> dictionary, string name) where TType : struct, IConvertible
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            TType tempkey = default(TType);
            bool tempvalue = false;
            bool validkey = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    object enumvalue;
                    if (Enum.TryParse(typeof(TType), attr.Value, out enumvalue))
                    {
                        tempkey = (TType)enumvalue;
                    }
                    else 
                    {
                        validkey = true;
                        // A bad key ends the attribute scan at once, since the entry is discarded
                        // anyway. A bad value only sets the flag, so a later key attribute is
                        // still examined.
                        break;
                    }
                }
                else if (attr.NameEquals("value"))
                {
                    if (!bool.TryParse(attr.Value, out tempvalue))
                    {
                        validkey = true;
                    }
                }
            }
            if (validkey == false)
            {
                dictionary.Add(tempkey, tempvalue);
            }
        }
    }
    /// <summary>
    /// Same rules with int values. For an enum with a member Gold, key="Gold" value="5" adds (Gold,
    /// 5), while key="Nope" or value="five" drops the entry.
    /// </summary>
    public static void LoadEnumIntDictionary<TType>(this XElement parentelement, Dictionary<TType, int> dictionary, string name) where TType : struct, IConvertible
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            TType tempkey = default(TType);
            int tempvalue = 0;
            bool validkey = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    object enumvalue;
                    if (Enum.TryParse(typeof(TType), attr.Value, out enumvalue))
                    {
                        tempkey = (TType)enumvalue;
                    }
                    else
                    {
                        validkey = true;
                        break;
                    }
                }
                else if (attr.NameEquals("value"))
                {
                    if (!int.TryParse(attr.Value, out tempvalue))
                    {
                        validkey = true;
                    }
                }
            }
            if (validkey == false)
            {
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }
    /// <summary>
    /// Same rules with float values, which are parsed in the current culture.
    /// </summary>
    public static void LoadEnumFloatDictionary<TType>(this XElement parentelement, Dictionary<TType, float> dictionary, string name) where TType : struct, IConvertible
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            TType tempkey = default(TType);
            float tempvalue = 0.0f;
            bool validkey = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    object enumvalue;
                    if (Enum.TryParse(typeof(TType), attr.Value, out enumvalue))
                    {
                        tempkey = (TType)enumvalue;
                    }
                    else
                    {
                        validkey = true;
                        break;
                    }
                }
                else if (attr.NameEquals("value"))
                {
                    if (!float.TryParse(attr.Value, out tempvalue))
                    {
                        validkey = true;
                    }
                }
            }
            if (validkey == false)
            {
                dictionary.Add(tempkey, tempvalue);
            }

        }
    }

    /// <summary>
    /// Only the key can fail here. A missing value attribute leaves the value as "", and the entry
    /// is still added.
    /// </summary>
    public static void LoadEnumStringDictionary<TType>(this XElement parentelement, Dictionary<TType, string> dictionary, string name) where TType : struct, IConvertible
    {
        XElement xml = parentelement.Element(name);
        dictionary.Clear();
        if (xml == null)
        {
            return;
        }

        foreach (var element in xml.Elements())
        {
            TType tempkey = default(TType);
            string tempvalue = "";

            bool validkey = false;
            foreach (var attr in element.Attributes())
            {
                if (attr.NameEquals("key"))
                {
                    object enumvalue;
                    if (Enum.TryParse(typeof(TType), attr.Value, out enumvalue))
                    {
                        tempkey = (TType)enumvalue;
                    }
                    else
                    {
                        validkey = true;
                        break;
                    }
                }
                else if (attr.NameEquals("value"))
                {
                    tempvalue = attr.Value;
                }
            }
            if (validkey == false)
            {
                dictionary.Add(tempkey, tempvalue);
            }
        }
    }

    /// <summary>
    /// Compares only the local name, ignoring the namespace and letter case, so "Key", "KEY" and a
    /// namespaced key all match "key".
    /// </summary>
    public static bool NameEquals(this XElement element, string name)
    {
        return element.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// This attribute overload is the one the dictionary loaders call on each attribute. It applies
    /// the same local-name, case-insensitive comparison.
    /// </summary>
    public static bool NameEquals(this XAttribute attribute, string name)
    {
        return attribute.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase);
    }
    #endregion
}
