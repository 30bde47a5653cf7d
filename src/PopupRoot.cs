/*
 * Only holds an inspector-set array of popup controllers.
 */
using UnityEngine;

public class PopupRoot : MonoBehaviour {

    public PopupController[] preloadPopupList;

}
