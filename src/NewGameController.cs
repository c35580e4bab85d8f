using Assets.Scripts.Utils;
using UnityEngine;

/// <summary>
/// Follows game generation: sends the player to the Final scene in Intro state while generating,
/// and sets IsGameGenerated when it is done.
/// </summary>
public class NewGameController : Singleton<NewGameController>
{
	public bool IsGameGenerated { get; private set; }
	public GameController gameController;

	void OnEnable()
	{
		gameController.StartedGeneratingGame += this.OnStartedGeneratingGame;
		gameController.GameGenerated += this.OnGameGenerated;
	}

	void OnDisable()
	{
		this.gameController.StartedGeneratingGame -= this.OnStartedGeneratingGame;
		this.gameController.GameGenerated -= this.OnGameGenerated;
	}

	/// <summary>
	/// Вызывается, когда начали генерировать игру и нужно загрузить экран ожидания с анимацией
	/// </summary>
	void OnStartedGeneratingGame()
	{
		// Reset before the scene loads so the waiting screen does not see a finished flag left
		// from an earlier generation.
		this.IsGameGenerated = false;
		FinalSceneController.sceneState = FinalSceneController.SceneState.Intro;
		Singleton<SceneLoader>.Instance.LoadLevel("Final", false);
	}

	/// <summary>
	/// Вызывается, когда закончили генерировать игру
	/// </summary>
	void OnGameGenerated()
	{
		Debug.LogWarning("GAME GENERATION FINISHED!");
		this.IsGameGenerated = true;
	}
}
