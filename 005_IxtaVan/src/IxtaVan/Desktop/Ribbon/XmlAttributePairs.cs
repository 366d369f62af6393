/*
 * Collects XML attribute name/value pairs and renders them as the attribute text placed inside an
 * element's opening tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxtaVan.Desktop.Ribbon;

public class XmlAttributePairs
{
    private readonly Dictionary<string, string> _dict;

    /// <summary>
    /// Reading a missing key returns null instead of throwing, and setting an existing key
    /// overwrites it, so each attribute appears only once.
    /// </summary>
    public string this[string key]
    {
        get
        {
            if (_dict.ContainsKey(key))
                return _dict[key];
            else
                return null;
        }

        set
        {
            if (_dict.ContainsKey(key))
            {
                _dict[key] = value;
            }
            else
                _dict.Add(key, value);
        }
    }
    /// <summary>
    /// Writes each pair as key="value" followed by a space, in dictionary order, e.g. id="A"
    /// tag="b" ; a null value renders as key="".
    /// </summary>
    public override string ToString()
    {
        var rt = new StringBuilder();

        foreach (var pair in _dict)
        {
            rt.Append(pair.Key + "=\"" + pair.Value + "\" ");
        }
        return rt.ToString();
    }

    public XmlAttributePairs()
    {
        _dict = new Dictionary<string, string>();
    }
}
