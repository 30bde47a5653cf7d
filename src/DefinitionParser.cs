/*
 * Turns configuration XML into Definitions: the constructor takes each object element under the
 * root, ParseObject names it and ParseContent fills it, recursing so child objects and level rows
 * follow the same rules.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads a configuration file: each top-level &lt;object name id&gt; is a definition holding
/// &lt;attribute name value/&gt; entries, child &lt;object&gt;s and &lt;level num&gt; rows.
/// </summary>
public class DefinitionParser {
	private List<Definition> definitions = new List<Definition>();

	public DefinitionParser(string text) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			if (node.Name == "object") {
				definitions.Add(ParseObject(node));
			}
		}
	}

	public List<Definition> Definitions {
		get { return definitions; }
	}

	public int GetTotalChildren() {
		return definitions.Count;
	}

	private static Definition ParseObject(XmlNode node) {
		// Without a name attribute this throws; without an id, Id stays 0.
		Definition def = new Definition(node.Attributes["name"].Value);
		XmlAttribute id = node.Attributes["id"];
		if (id != null) {
			def.Id = int.Parse(id.Value);
		}
		ParseContent(node, def);
		return def;
	}

	private static void ParseContent(XmlNode node, Definition def) {
		foreach (XmlNode child in node.ChildNodes) {
			if (child.Name == "attribute") {
				// A repeated name overwrites the earlier entry, so the last one wins.
				def.AttributeMap[child.Attributes["name"].Value] = child.Attributes["value"].Value;
			} else if (child.Name == "object") {
				def.ChildObjectMap[child.Attributes["name"].Value] = ParseObject(child);
			} else if (child.Name == "level") {
				ObjectLevelDefinition level = new ObjectLevelDefinition(child.Attributes["num"].Value);
				ParseContent(child, level);
				// Rows keep file order; their num does not place them in LevelArray.
				def.LevelArray.Add(level);
			}
		}
	}
}
