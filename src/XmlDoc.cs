/*
 * Builds a light tree of XmlNode objects from an XML string by acting as its own content handler
 * for Mono's SmallXmlParser. During parsing, a stack holds the open elements. Each start tag
 * becomes a child of the element on top, and character data goes to the current node.
 * FindSingleNode then walks the tree one path segment at a time, taking the first child with a
 * matching name.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Mono.Xml;
using Object = UnityEngine.Object;

internal class XmlDoc : SmallXmlParser , SmallXmlParser.IContentHandler {
	XmlNode root, current;
	Stack stack;

	public XmlDoc() {
		stack = new Stack();
	}

	public XmlNode Root {
		get { return root; }
	}

	public bool IsLoaded {
		get { return Root != null; }
	}
	
	public void LoadXml(string xml) {
		// Clearing the old tree lets a new language replace it, and a null root marks the next
		// start element as the root.
		root = null;
		stack.Clear();
		Parse(new StringReader(xml), this);
	}
	
	public XmlNode FindSingleNode(string path) {
		var paths = path.Split(new []{'/'});
		if(paths == null) {
			Debug.LogWarning("Requested path is malformed: " + path);
			return null;
		}
		if(Root == null) {
			Debug.LogWarning("Localization not loaded?");
			return null;
		}
		// The first segment must name the root: "Strings/MenuItems/Restart" needs root Strings,
		// then a MenuItems child, then Restart under it.
		if(paths[0] != Root.Name) {
			Debug.LogWarning(string.Empty + paths[0] + " is not the root of this XML tree, " + Root.Name + " is.");
			return null;
		}
		var current = Root;
		for(var i=1;i<paths.Length;i++)	{
			current = current.GetChildByName(paths[i]);
			if(current == null) {
				Debug.LogWarning("Xml is broken, can't find " + path);
				return null;
			}
		}
		return current;
	}
	
	public void OnStartParsing(SmallXmlParser parser) {

	}
	
	public void OnProcessingInstruction(string name, string text) {
		
	}
	
	public void OnIgnorableWhitespace(string s) {
		
	}
	
	public void OnStartElement(string name, SmallXmlParser.IAttrList attrs) {
		var child = new XmlNode(name);
		if(root == null) {
			//This is root
			root = child;
			current = child;
		}
		else {
			var parent = (XmlNode)stack.Peek();
			parent.Children.Add(child);
		}
		stack.Push(child);
		current = child;
		
		//add any attributes
		var l = attrs.Length;
		for(var i=0; i < l; i++) {
			current.Attributes[attrs.GetName(i)] = attrs.GetValue(i);
		}
	}
	
	public void OnEndElement(string name) {
		stack.Pop();
		// Once the root closes the stack is empty, and current stays on the root.
		if(stack.Count > 0)
			current = (XmlNode)stack.Peek();
	}
	
	public void OnChars(string ch) {
		// Assigns rather than appends, so a later text callback for the same node overwrites an
		// earlier one.
		current.Text = ch;
	}
	
	public void OnEndParsing(SmallXmlParser parser) {
		
	}
}
