using System.Xml.Linq;

/// <summary>
/// A save class that writes itself to one XElement and reads itself back from one; XmlHelper
/// saves and loads lists and dictionaries of them.
/// </summary>
public interface IXml
{
    XElement SaveToXml();

    void LoadFromXml(XElement element);
}
