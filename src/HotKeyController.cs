/*
 * Maps the M, S and R key releases to clicks on the space-map, back-to-space, scan and refuel
 * buttons, but only while no dialog box is visible. Which map button M presses depends on the
 * switch controller's current state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HotKeyController : MonoBehaviour {

    public SpaceMapSwitchController spaceMapSwitchController;

    public Button spaceMapButton;
	public Button backToSpaceButton;
	public Button scanButton;
	public Button refuelButton;
	
	void Update () {
        // While the shared dialog box is showing, every hotkey is ignored so keys cannot trigger
        // buttons behind it.
        if(Singleton<DialogBoxController>.Instance.IsVisible()) {
            return;
        }

		if(Input.GetKeyUp(KeyCode.M)) {
            // M toggles: in Space it presses the map button, in Map it presses back-to-space;
            // other states do nothing.
            switch (spaceMapSwitchController.GetState()) {
                case SpaceMapSwitchController.State.Space: 
                    ClickButtonIfInteractable(spaceMapButton);
                    break;
                case SpaceMapSwitchController.State.Map: 
                    ClickButtonIfInteractable(backToSpaceButton);
                    break;
            }
		} else if(Input.GetKeyUp(KeyCode.S)) {
            // Scan works only from the Space state.
            if(spaceMapSwitchController.GetState() == SpaceMapSwitchController.State.Space) {
                ClickButtonIfInteractable(scanButton);
            }		
		} else if(Input.GetKeyUp(KeyCode.R)) {
            ClickButtonIfInteractable(refuelButton);
		}
	}

	/// <summary>
	/// Sends a synthetic pointer click through the event system, so the button's onClick runs just
	/// as with a mouse click; disabled buttons are skipped.
	/// </summary>
	private void ClickButtonIfInteractable(Button button) {
        if (button.interactable) {
            var pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }
    }
}
