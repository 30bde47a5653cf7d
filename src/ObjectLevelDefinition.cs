/// <summary>
/// One level row of a definition; its key is the level number, "-1" meaning not owned.
/// </summary>
public class ObjectLevelDefinition : Definition {
	public ObjectLevelDefinition(string levelNum) : base(levelNum) {
	}

	public string LevelNum {
		get { return Key; }
	}
}
