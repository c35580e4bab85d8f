/*
 * Escape hides the referenced fuel panel through its Hide method.
 */
using UnityEngine;

public class FuelEscapePressHandler : EscapePressHandler {

    public FuelPanelController fuelPanelController;
    
    public override void HandleEscapePress() {
        fuelPanelController.Hide();
    }

}
