using UnityEngine;

/// <summary>
/// A place on the field that units can reach; its Id tells markers apart.
/// </summary>
public class Marker : MonoBehaviour {
	[SerializeField]
	private int id;

	public int Id {
		get { return id; }
	}
}
