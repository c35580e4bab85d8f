/*
 * Escape hides the settings panel through its referenced controller.
 */
using UnityEngine;

public class SettingsPanelEscapePressHandler : EscapePressHandler {

    public SettingsPanelController settingsPanelController;
    
    public override void HandleEscapePress() {
        settingsPanelController.Hide();
    }

}
