/*
 * A single modal dialog with three layouts: an OK-only box with the central button, an OK/Cancel
 * box with the left and right buttons, and button-less or link boxes that lock the dialog.
 * Callbacks are stored when a box is shown and fired once when it closes, whichever button or
 * Close call ends it. While lockClose is set, ShowOkState, ShowOkAndCancelState and Close do
 * nothing; only ForceClose clears it.
 */
using QuestPlayer;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class DialogBoxController : Singleton<DialogBoxController>
{
	/// <summary>
	/// Every callback receives this controller, so it can show a follow-up dialog.
	/// </summary>
	public delegate void OnDialogButtonClicked(DialogBoxController controller);

	public TextMeshProUGUI messageText;
	public Button leftButton;
	public Button rightButton;
	public Button centralButton;
	public Button urlButton;

	public GameObject dialogGameObject;
	public AudioClip appearanceSound;

	private OnDialogButtonClicked okButtonCallback;
	private OnDialogButtonClicked urlButtonCallback;
	private OnDialogButtonClicked cancelButtonCallback;
	private bool isOkOnly;
	private string urlStr;
	private bool lockClose;

	public void Awake() {
		// The left and central buttons both confirm; the right one cancels.
		leftButton.onClick.AddListener(OnOkButtonClicked);
		centralButton.onClick.AddListener(OnOkButtonClicked);
		rightButton.onClick.AddListener(OnCancelButtonClicked);
		urlButton.onClick.AddListener(OnUrlButtonClicked);
		urlButton.gameObject.SetActive(false);
	}

	public void ShowOkState(string text, OnDialogButtonClicked callback = null) {
		if(!lockClose) {
			// Replaces the short colour markers with TextMeshPro colour tags, so text between
			// <clr> and <clrEnd> is coloured.
			text = text.Replace("<clr>", "<color=#ffc900>");
			text = text.Replace("<clrEnd>", "</color>");
			PlaySound();
			isOkOnly = true;
			messageText.text = text;
			okButtonCallback = callback;
			HideLeftAndRightButtons();
			ShowCentralButton();
			dialogGameObject.SetActive(true);
		}
	}

	public void ShowNoButton(string text) {
		text = text.Replace("<clr>", "<color=#ffc900>");
		text = text.Replace("<clrEnd>", "</color>");
		PlaySound();
		messageText.text = text;
		// Locks the dialog: with no buttons it stays up until ForceClose.
		lockClose = true;
		leftButton.gameObject.SetActive(false);
		centralButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);
		dialogGameObject.SetActive(true);
	}

	public void ShowUrlButton(string text, string url) {
		text = text.Replace("<clr>", "<color=#ffc900>");
		text = text.Replace("<clrEnd>", "</color>");
		PlaySound();
		messageText.text = text;
		lockClose = true;
		urlStr = url;
		leftButton.gameObject.SetActive(false);
		centralButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);
		// ForceClose hides the link button again, so later dialogs do not show it.
		urlButton.gameObject.SetActive(true);
		// The link button opens urlStr but does not hide the dialog.
		urlButtonCallback = OnUrlClick;
		dialogGameObject.SetActive(true);
	}
	
	private void OnUrlClick(DialogBoxController controller) {
		Application.OpenURL(urlStr);
	}

	private void PlaySound() {
		Singleton<SoundManager>.Instance.PlayOneShot(appearanceSound);
	}

	private void HideLeftAndRightButtons() {
		leftButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);
	}

	private void ShowCentralButton() {
		centralButton.gameObject.SetActive(true);
	}

	public void ShowOkAndCancelState(string text, OnDialogButtonClicked okCallback, OnDialogButtonClicked cancelCallback = null) {
		if(!lockClose) {
			text = text.Replace("<clr>", "<color=#ffc900>");
			text = text.Replace("<clrEnd>", "</color>");
			PlaySound();
			isOkOnly = false;
			messageText.text = text;
			okButtonCallback = okCallback;
			cancelButtonCallback = cancelCallback;
			HideCentralButton();
			ShowLeftAndRightButtons();
			dialogGameObject.SetActive(true);
		}
	}

	private void ShowLeftAndRightButtons() {
		leftButton.gameObject.SetActive(true);
		rightButton.gameObject.SetActive(true);
	}

	private void HideCentralButton() {
		centralButton.gameObject.SetActive(false);
	}

	public void OnOkButtonClicked() {
		dialogGameObject.SetActive(false);
		FireOkCallback();
	}

	public void OnUrlButtonClicked() {
		// Drops the OK and Cancel callbacks, so a later Close or ForceClose fires nothing for
		// them.
		OnDialogButtonClicked callback = urlButtonCallback;
		okButtonCallback = null;
		cancelButtonCallback = null;
	
		callback?.Invoke(this);
	}
	
	private void FireOkCallback() {
		// Both callbacks are cleared before invoking, so each fires at most once, and a callback
		// that opens a new dialog keeps the callbacks it sets.
		OnDialogButtonClicked callback = okButtonCallback;
		okButtonCallback = null;
		cancelButtonCallback = null;

		callback?.Invoke(this);
	}

	public void OnCancelButtonClicked() {
		dialogGameObject.SetActive(false);
		FireCancelCallback();
	}

	private void FireCancelCallback() {
		OnDialogButtonClicked callback = cancelButtonCallback;
		okButtonCallback = null;
		cancelButtonCallback = null;

		callback?.Invoke(this);
	}

	public void Close() {
		if(!lockClose) {
			dialogGameObject.SetActive(false);
			// Closing without a button counts as OK for an OK-only box and as Cancel otherwise; a
			// null cancel callback means nothing runs.
			if(isOkOnly) {
				FireOkCallback();
			}
			else {
				FireCancelCallback();
			}
		}
	}

	/// <summary>
	/// Clears the lock and hides the link button, then fires the callback like Close.
	/// </summary>
	public void ForceClose() {
		lockClose = false;
		urlButton.gameObject.SetActive(false);
		dialogGameObject.SetActive(false);
		if(isOkOnly) {
			FireOkCallback();
		}
		else {
			FireCancelCallback();
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so it is also false when a parent object is inactive.
	/// </summary>
	public bool IsVisible() {
		return dialogGameObject.activeInHierarchy;
	}

}
