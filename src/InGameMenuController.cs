/*
 * Shows and hides the in-game menu panel. Leaving to the main menu first asks for confirmation in
 * the shared dialog and loads the Selection scene only on OK; Cancel does nothing.
 */
using QuestPlayer;

using UnityEngine;

public class InGameMenuController : Singleton<InGameMenuController>
{
	public GameObject inGameMenuGameObject;

	public bool IsVisible => inGameMenuGameObject.activeInHierarchy;

	public void Show() {
		inGameMenuGameObject.SetActive(true);
	}

	public void OnMainMenuButtonClicked() {
		Singleton<DialogBoxController>.Instance.ShowOkAndCancelState("exitToMenuConfirmation".GetTranslation(), OnExitToMenuConfirmed, null);
	}

	private void OnExitToMenuConfirmed(DialogBoxController controller) {
		Hide();
		Singleton<SceneLoader>.Instance.LoadLevel("Selection", false);
	}

	public void Hide() {
		inGameMenuGameObject.SetActive(false);
	}

	public void OnSettingsButtonClicked() {
		// Opens settings without the language section but with font size.
		Singleton<SettingsPanelController>.Instance.Show(false, true);
	}

	public void OnBackMenuButtonClicked() {
		Hide();
	}
}
