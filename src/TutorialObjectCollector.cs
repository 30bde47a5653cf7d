using UnityEngine;

/// <summary>
/// On the tutorial's FSM object: what the tutorial actions reach, the MP generator and the running
/// tutorial manager (which registers itself here).
/// </summary>
public class TutorialObjectCollector : MonoBehaviour {
	public MPGenerator mpGenerator;
	public TutorialManager tutorialManager;
}
