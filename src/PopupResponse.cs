/// <summary>
/// Answer passed to a popup's handler.
/// </summary>
public enum PopupResponse {
	FinishShow,
	FinishHide,
	Confirm,
	Cancel,
	Close,
	Timesup
}
