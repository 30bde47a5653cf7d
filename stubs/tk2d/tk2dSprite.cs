// Stand-in for 2D Toolkit (Unikron): sprites and sprite collections (no mesh; colour, scale and sprite id are kept).
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sprite collection: here only the sprite names, whose index is the sprite id.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	/// <summary>The id of the named sprite, or 0 when the name is unknown.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		return id < 0 ? 0 : id;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	/// <summary>Looks the name up in the current collection (0 when unknown or when there is no collection).</summary>
	public int GetSpriteIdByName(string name) { return Collection != null ? Collection.GetSpriteIdByName(name) : 0; }

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	public virtual void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite { }
