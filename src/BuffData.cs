/// <summary>
/// One buff: its kind (id), strength, effect shown on the unit and length in seconds.
/// </summary>
[System.Serializable]
public class BuffData {
	public string id;
	public float value;
	public string visualEffectName;
	public float length;
}
