/*
 * Applies the language stored in Prefs to LeanLocalization once after startup, and again after
 * each later load of the Selection scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DefaultLanguageSetter : MonoBehaviour
{
	private bool isLanguageSet;

	private void LateUpdate()
	{
		if (!isLanguageSet)
		{
			Lean.LeanLocalization.Instance.SetLanguage(Prefs.GetLanguage());
			isLanguageSet = true;
		}
	}

	private void OnLevelWasLoaded(int level)
	{
		if (SceneManager.GetActiveScene().name == "Selection")
		{
			isLanguageSet = false;
		}
	}
}
