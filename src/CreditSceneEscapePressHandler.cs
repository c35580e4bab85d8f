/*
 * On Escape, leaves the credits scene by loading the Selection scene.
 */
using UnityEngine;

public class CreditSceneEscapePressHandler : EscapePressHandler {
    public override void HandleEscapePress() {
        Singleton<SceneLoader>.Instance.LoadLevel("Selection");
    }
}
