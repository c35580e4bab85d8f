/*
 * Escape in this scene toggles the in-game menu, showing it when hidden and hiding it when
 * visible.
 */
using UnityEngine;

public class SpaceEscapePressHandler : EscapePressHandler {
    public override void HandleEscapePress() {
        if (!Singleton<InGameMenuController>.Instance.IsVisible) {
            Singleton<InGameMenuController>.Instance.Show();
        }
        else {
            Singleton<InGameMenuController>.Instance.Hide();
        }
    }
}
