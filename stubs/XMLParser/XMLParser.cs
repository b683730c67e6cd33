// Stand-in for the XMLParser/XMLNode helper: parses with System.Xml into nodes where node["Tag"] is an Array of child nodes and node["@Attr"] the attribute text.
using System.Collections;
using System.Xml;

public class XMLNode : Hashtable
{
}

public class XMLParser
{
    // The returned node holds the document element under its tag name.
    public XMLNode Parse(string content)
    {
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(content);
        XMLNode root = new XMLNode();
        Add(root, document.DocumentElement);
        return root;
    }

    private static void Add(XMLNode parent, XmlElement element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attribute in element.Attributes)
        {
            node["@" + attribute.Name] = attribute.Value;
        }
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement childElement)
            {
                Add(node, childElement);
            }
        }
        UnityScript.Lang.Array siblings = parent[element.Name] as UnityScript.Lang.Array;
        if (siblings == null)
        {
            siblings = new UnityScript.Lang.Array();
            parent[element.Name] = siblings;
        }
        siblings.Push(node);
    }
}
