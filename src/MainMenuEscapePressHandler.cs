/*
 * Escape on the main menu quits; Application.Quit has no effect in the Editor.
 */
using UnityEngine;

public class MainMenuEscapePressHandler : EscapePressHandler {
    public override void HandleEscapePress() {
        Application.Quit();
    }
}
