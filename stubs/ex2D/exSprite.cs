// Stand-in for ex2D v1 (ex-dev): the sprite component (no mesh; its colour is kept).
using UnityEngine;

public class exSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;

	public Color color { get { return _color; } set { _color = value; } }
}
