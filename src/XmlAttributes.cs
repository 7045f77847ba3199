using System.Collections.Generic;

/// <summary>
/// The attributes of one XmlNode by name, as XmlDoc writes them; a name the element does not have
/// reads as null.
/// </summary>
public class XmlAttributes {
	Dictionary<string, string> values = new Dictionary<string, string>();

	public string this[string name] {
		get {
			string value;
			values.TryGetValue(name, out value);
			return value;
		}
		set { values[name] = value; }
	}
}
