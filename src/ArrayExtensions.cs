using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turns the configuration lists into typed lists.
/// </summary>
public static class ArrayExtensions {
	public static List<Definition> ArrayToList(this ArrayList list) {
		List<Definition> defs = new List<Definition>();
		foreach (Definition def in list) {
			defs.Add(def);
		}
		return defs;
	}

	public static List<T> ArrayToList<T>(this T[] array) {
		return new List<T>(array);
	}
}
