/*
 * Holds one parsed XML element: its name, text, attributes and ordered children. Child lookups
 * match names exactly, and GetChildByName returns the first match or null.
 */
using System.Collections.Generic;

public class  XmlNode {
	public readonly XmlAttributes Attributes = new XmlAttributes();
	public readonly List<XmlNode> Children = new List<XmlNode>();
	string name;
	
	public XmlNode(string name) {
		this.name = name;
	}

	public string Name {
		get{ return this.name;}
	}
	
	public string Text{ get;set; }
	
	public XmlNode GetChildByName(string name) {
		return Children.Find(x => (x.Name == name));
	}
	
	public List<XmlNode> GetChildrenByName(string name) {
		return Children.FindAll(x => x.Name == name);
	}
}
