/*
 * Keeps a stack of popups shown under the camera of the scene's PopupRoot object. Prefabs are
 * registered by popup type from PopupRoot's preload list in Awake and after every scene load, or
 * through AddPopController. ShowPopup clones one, places it in front of the current top popup and
 * records it under a ticket. The isPopping flag blocks new popups until OnPopupShowFinished or
 * OnPopupHideFinished clears it, and the component disables itself in a scene with no PopupRoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour {

	#region Key constants
	public const string KEY_POPUP_TYPE = "PopupType";
	public const string POPUP_RESOURCE_PATH = "Popup/";
	public const string POPUP_ROOT_NAME = "PopupRoot";
	#endregion

	/// <summary>
	/// Template controllers keyed by popup type as int, one per type; Add throws if the preload
	/// list repeats a type.
	/// </summary>
	private Dictionary<int, PopupController> popupPrefabs;
	/// <summary>
	/// Open popups by ticket; popupListSequence holds the same tickets in show order, with the top
	/// popup last.
	/// </summary>
	private Dictionary<int, PopupController> popupSequence;
	private List<int> popupListSequence;

	#region private field
	private GameObject popupRoot;
	private PopupRoot popupMono;
	private Camera popupCamera;
	#endregion

	/// <summary>
	/// True from the moment a popup is cloned until a show or hide finished callback; ShowPopup
	/// returns null meanwhile.
	/// </summary>
	private bool isPopping;

	#region Public Properties
	/// <summary>
	/// IsShowing and NumOfPopupOnTop both count open popups, from the list and the dictionary
	/// respectively.
	/// </summary>
	public bool IsShowing {
		get {
			return popupListSequence.Count > 0;
		}
	}

	public int NumOfPopupOnTop() {
		return popupSequence.Count;
	}
	#endregion
	//popup stack: is a dict,
	public void Awake () {
		popupPrefabs = new Dictionary<int, PopupController>();
		popupSequence = new Dictionary<int, PopupController>();
		popupListSequence = new List<int> ();

		popupRoot = GameObject.Find(POPUP_ROOT_NAME);
		if(popupRoot)
			popupCamera = popupRoot.GetComponentInChildren<Camera>();

		if (popupRoot == null) {
			enabled = false;
			return;
		} else {
			enabled = true;
		}
		
		popupMono = popupRoot.GetComponent<PopupRoot>();
		
		foreach (PopupController pc in popupMono.preloadPopupList) {
			popupPrefabs.Add((int)pc.GetPopupType(), pc);
		}
	}
	/// <summary>
	/// Popups from the old scene are gone, so both stack records are cleared and the prefab table
	/// is rebuilt from the new PopupRoot, dropping entries added through AddPopController.
	/// Resetting isPopping keeps an interrupted animation from blocking later popups.
	/// </summary>
	public void OnLevelWasLoaded(int level)	{

		popupRoot = GameObject.Find(POPUP_ROOT_NAME);
		if(popupRoot)
			popupCamera = popupRoot.GetComponentInChildren<Camera>();

		if (popupRoot == null) {
			enabled = false;
			return;
		} else {
			enabled = true;
		}

		popupMono = popupRoot.GetComponent<PopupRoot>();
		try{
			popupSequence.Clear();
		}catch(System.Exception e){
			Debug.Log("Exception on clear popupSequence " + e.Message);
		}
		try{
			popupListSequence.Clear();
		}catch(System.Exception e){
			Debug.Log("Exception on clear popupSequence " + e.Message);
		}

		if(popupPrefabs != null){
			popupPrefabs.Clear();
		}else {
			popupPrefabs = new Dictionary<int, PopupController>();
		}
		
		foreach (PopupController pc in popupMono.preloadPopupList) {
			popupPrefabs.Add((int)pc.GetPopupType(), pc);
		}

		isPopping = false;
	}
	public void AddPopController(PopupController pc){
		if (popupPrefabs == null) {
			popupPrefabs = new Dictionary<int, PopupController>();
		}
		if (!popupPrefabs.ContainsKey ((int)pc.GetPopupType ())) {
			popupPrefabs.Add((int)pc.GetPopupType(), pc);
		}

		Debug.Log (this.name + " - AddPopController");
	}
	/// <summary>
	/// Parses pDef.Key as an integer to get the popup type, which throws on a non-numeric key;
	/// returns null when disabled, busy, or when the type has no prefab.
	/// </summary>
	public PopupController ShowPopup(PopupController.PopupHandler pReceiver, Definition pDef){
		if (!enabled || isPopping)
			return null;
		
		//begin to parse
		PopupType pType = (PopupType)System.Enum.ToObject (typeof(PopupType), System.Int32.Parse (pDef.Key));

		// create new ticket
		int ticket = GetNewTicket(pType);

		if(popupPrefabs.ContainsKey ((int)pType))
		{
			isPopping = true;
			PopupController pc = ((PopupController)Instantiate(popupPrefabs[(int)pType]));
			Radical.SetParent(pc.gameObject, popupCamera.gameObject);
			// Each stacked popup sits 10 units nearer along z than the one below it: depth 2 gives
			// z = -20.
			pc.transform.localPosition = new Vector3(0,0,  0 - (GetLastPopupZ() * 10));
			pc.transform.localScale = Vector3.one;
			pc.SetupPopUp(pReceiver, pDef);
			pc.showTicket = ticket;
			pc.Show();
			// Dictionary.Add throws if this ticket is already open.
			popupSequence.Add(ticket, pc);
			popupListSequence.Add (ticket);
			return pc;
		}

		return null;
	}

	/// <summary>
	/// Same flow, with the type given directly and a Configuration passed to setup as well.
	/// </summary>
	public PopupController ShowPopup(PopupType pType, PopupController.PopupHandler receiver, Configuration config, Definition def){
		if (!enabled || isPopping)
			return null;
		
		// create new ticket
		int ticket = GetNewTicket(pType);
		
		if(popupPrefabs.ContainsKey ((int)pType))
		{
			isPopping = true;			
			PopupController pc = ((PopupController)Instantiate(popupPrefabs[(int)pType]));
			Radical.SetParent(pc.gameObject, popupCamera.gameObject);
			pc.transform.localPosition = new Vector3(0,0, 0 - (GetLastPopupZ() * 10));
			pc.transform.localScale = Vector3.one;
			pc.SetupPopUp(receiver, config, def);
			pc.showTicket = ticket;
			pc.Show();
			popupSequence.Add(ticket, pc);
			popupListSequence.Add (ticket);
			
			return pc;
		}
		return null;
	}

	/// <summary>
	/// With popups 300 and 301 open, a type 3 popup gets 3*100 + (1 + 1) = 302, which also places
	/// it at z -20.
	/// </summary>
	public int GetNewTicket(PopupType pType){
		return (int)pType * 100 + GetLastPopupZ();
	}

	public int GetLastPopupZ(){
		if (popupListSequence.Count < 1)
			return 0;

		int ticket = popupListSequence [popupListSequence.Count-1];
		//ticket range from 0 - 999 with pType as leading digits
		return ticket %  100 + 1;
	}

	/// <summary>
	/// Hides one popup and removes it from both records; an unknown ticket or a disabled manager is
	/// ignored.
	/// </summary>
	public void HidePopup(int ticket){
		if (!enabled)
			return;
		if (popupSequence.ContainsKey (ticket)) {
			PopupController pc = popupSequence [ticket];
			pc.Hide ();

			popupSequence.Remove (ticket);
			for (int i=0; i<popupListSequence.Count; i++) {
				if (popupListSequence [i] == ticket) {
					popupListSequence.Remove (popupListSequence[i]);
				}
			}
		}
	}

	public PopupController GetPopupByTicket(int ticket) {
		if (popupSequence.ContainsKey (ticket)) {
			return popupSequence[ticket];
		}
		return null;
	}
	/// <summary>
	/// Hides the most recently shown popup, and returns false when nothing is open.
	/// </summary>
	public bool HideLastPopup(){
		if (!enabled)
			return false;

		if (popupSequence.Count < 1 || popupListSequence.Count < 1)
			return false;
		
		int ticket = popupListSequence [popupListSequence.Count - 1];
		
		if (popupSequence.ContainsKey (ticket)) {
			HidePopup (ticket);
			return true;
		}
		return false;
	}

	public PopupController GetPopupByType(PopupType pType) {
		if (!enabled)
			return null;
		
		if (popupSequence.Count < 1 || popupListSequence.Count < 1)
			return null;

		// When several popups of one type are open, returns whichever the dictionary enumerates
		// first.
		foreach (PopupController pc in popupSequence.Values) {
			if(pc.GetPopupType() == pType) {
				return pc;
			}
		}
		return null;
	}
	/// <summary>
	/// Unlike ShowPopup, this is not blocked by isPopping.
	/// </summary>
	public bool ForceHidePopup(PopupType pType) {
		PopupController pc = GetPopupByType (pType);
		if (pc == null)
						return false;

		HidePopup (pc.showTicket);
		return true;
	}
	#region "Popup Callback"
	/// <summary>
	/// Clearing isPopping here is what lets the next ShowPopup succeed.
	/// </summary>
	public void OnPopupShowFinished(PopupController sender){
		isPopping = false;
		sender.FinishShow ();
	}

	public void OnPopupHideFinished(PopupController sender){
		isPopping = false;
		sender.FinishHide ();
	}
	#endregion
}
