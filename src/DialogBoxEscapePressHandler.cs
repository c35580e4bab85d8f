/*
 * Escape closes the referenced dialog box through its Close method.
 */
using UnityEngine;

public class DialogBoxEscapePressHandler : EscapePressHandler {

    public DialogBoxController dialogBoxController;
    
    public override void HandleEscapePress() {
        dialogBoxController.Close();
    }
    
}
