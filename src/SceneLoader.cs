/*
 * Moves between scenes through the Transition scene behind a cover. LoadLevel shows either a fade
 * or the animated full-screen canvas, then waits for pending saves and at least 1.1 seconds before
 * loading Transition. When Transition loads, quest images are cleared and the requested scene
 * loads after at least 0.1 seconds. When that scene loads, the cover chosen earlier is removed.
 * Asking for Transition itself raises TransitionSceneLoaded instead.
 */
using System;
using System.Collections;
using QuestPlayer;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : Singleton<SceneLoader> {
    public const string SceneTransition = "Transition";
    public const string SceneIntroAndFinal = "Final";
    public const string SceneQuestPlayer = "QuestPlayer";
    public const string SceneSpace = "Space";
    public const string SceneSelection = "Selection";
    public const string SceneQuestList = "QuestList";
    public const string SceneNewGame = "NewGame";
    public const string SceneInit = "Init";
    public const string SceneCredits = "Credits";

    public Animator animator;
    public Canvas fullScreenCanvas;
    public TransitionStateListener transitionStateListener;
    private string sceneToLoad;
    public Material transitionPanelMaterial;
    public FadeAnimation fadeAnimation;
    private bool fadeToBlack;

    public event Action TransitionSceneLoaded;

    private void Awake() {
        fullScreenCanvas.enabled = false;
        StartCoroutine(LoadTexture());
    }

    IEnumerator LoadTexture() {
        var textureLoad = Resources.LoadAsync<TextAsset>("UI/LoadScreen");
        yield return textureLoad;

        // LoadImage replaces the 1×1 placeholder with the decoded image's size.
        var tex = new Texture2D(1, 1);
        tex.LoadImage(((TextAsset)textureLoad.asset).bytes);
        transitionPanelMaterial.mainTexture = tex;
        Resources.UnloadUnusedAssets();
    }

    public void LoadLevel(string sceneName, bool fadeToBlack = false) {
        this.fadeToBlack = fadeToBlack;
        sceneToLoad = sceneName;
        if (SceneManager.GetActiveScene().name == SceneTransition) {
            // Already in Transition, no cover is shown and the target loads once saves finish,
            // with no minimum wait.
            StartCoroutine(LoadLevelAsync(0, sceneName));
        } else {
            if (fadeToBlack) {
                fadeAnimation.Fade(true);
            } else {
                fullScreenCanvas.enabled = true;
                transitionStateListener.SetVisible(true);
                animator.SetBool("Show", true);
            }

            StartCoroutine(LoadLevelAsync(1.1f, SceneTransition));
        }
    }

    private static IEnumerator LoadLevelAsync(float minWait, string name) {
        var timer = 0.0f;
        var saveController = Singleton<SaveController>.Instance;
        // Scene loads wait until the save queue is empty and no save is being written.
        while (saveController.GetQueueLength() > 0 || saveController.IsSaving()) {
            timer += Time.deltaTime;
            yield return null;
        }

        // Time spent waiting for saves counts toward the minimum. With minWait 1.1 and 0.4 s of
        // saving, 0.7 s more is waited; after 2 s of saving, there is no extra wait.
        var remainedTime = minWait - timer;
        if (remainedTime > 0) {
            yield return new WaitForSeconds(remainedTime);
        }
        SceneManager.LoadScene(name);
    }

    void OnLevelWasLoaded(int level) {
        var activeSceneName = SceneManager.GetActiveScene().name;
        if (activeSceneName == SceneTransition) {
            Singleton<QuestImageProvider>.Instance.Clear();
            if (sceneToLoad != SceneTransition) {
                StartCoroutine(LoadLevelAsync(0.1f, sceneToLoad));
            } else if (TransitionSceneLoaded != null) {
                TransitionSceneLoaded();
            }
        } else if (activeSceneName == sceneToLoad) {
            // The fadeToBlack value stored by LoadLevel picks the same cover to remove.
            if (fadeToBlack) {
                fadeAnimation.Fade(false);
            } else {
                animator.SetBool("Show", false);
                fullScreenCanvas.enabled = false;
            }
        }
    }
}
