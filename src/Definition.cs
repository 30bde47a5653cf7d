using System.Collections;

/// <summary>
/// One configuration record: attributes by name, child objects by name and per-level rows, where
/// LevelArray[i] is level i+1. Code also builds ad-hoc ones for popups with a new AttributeMap.
/// </summary>
public class Definition {
	private Hashtable attributeMap = new Hashtable();
	private Hashtable childObjectMap = new Hashtable();
	private ArrayList levelArray = new ArrayList();

	public Definition(string key) {
		Key = key;
	}

	public string Key { get; set; }

	public int Id { get; set; }

	/// <summary>
	/// A missing attribute reads as null.
	/// </summary>
	public Hashtable AttributeMap {
		get { return attributeMap; }
		set { attributeMap = value; }
	}

	public Hashtable ChildObjectMap {
		get { return childObjectMap; }
	}

	public ArrayList LevelArray {
		get { return levelArray; }
	}

	public string GetAttributeValue(string name) {
		object value = attributeMap[name];
		return value == null ? null : value.ToString();
	}

	public bool HasAttribute(string name) {
		return attributeMap.ContainsKey(name);
	}
}
