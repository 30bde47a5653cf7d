using System.Collections;

/// <summary>
/// Small helpers shared by the game code.
/// </summary>
public static class Utils {
	/// <summary>
	/// A table from key/value pairs given in turn: Hash(k1, v1, k2, v2).
	/// </summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}
}
