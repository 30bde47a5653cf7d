using System.Collections.Generic;

/// <summary>
/// The home base (unitType "Base") and the environment units placed on the battlefield.
/// </summary>
public class EnvUnitConfiguration : Configuration {
	public Definition BaseDef {
		get {
			foreach (Definition def in Definitions) {
				if (def.GetAttributeValue("unitType") == "Base") {
					return def;
				}
			}
			return null;
		}
	}

	public Definition[] EnvUnitList {
		get { return Definitions.FindAll(def => def.GetAttributeValue("unitType") != "Base").ToArray(); }
	}
}
