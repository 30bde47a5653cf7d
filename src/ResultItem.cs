/*
 * Exposes a serialized item icon sprite through a read-write ItemIcon property.
 */
using UnityEngine;

public class ResultItem : MonoBehaviour
{

    [SerializeField]
    private UISprite itemIcon = null;
    
    public UISprite ItemIcon
    {
        get { return itemIcon; }
        set { itemIcon = value; }
    }
}
