// Stand-in for the community lightweight XML parser: node tables (child tags as lists, "_text", "@attribute") built with System.Xml.
using System.Collections;
using System.IO;
using System.Xml;

public class XMLNode : Hashtable
{
}

public class XMLNodeList : ArrayList
{
}

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create(new StringReader(content.TrimStart('\uFEFF')), settings))
			doc.Load(reader);
		XMLNode root = new XMLNode();
		Add(root, doc.DocumentElement);
		return root;
	}

	static void Add(XMLNode parent, XmlElement element)
	{
		XMLNode node = new XMLNode();
		string text = "";
		foreach (XmlAttribute a in element.Attributes)
			node["@" + a.Name] = a.Value;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement)
				Add(node, (XmlElement)child);
			else if (child is XmlText || child is XmlCDataSection)
				text += child.Value;
		}
		node["_text"] = text;
		XMLNodeList list = parent[element.Name] as XMLNodeList;
		if (list == null)
			parent[element.Name] = list = new XMLNodeList();
		list.Add(node);
	}
}
