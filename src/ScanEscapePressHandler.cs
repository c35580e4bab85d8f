/*
 * Escape cancels a scan in progress; if no scan is running, it hides the scan panel instead.
 */
using UnityEngine;

public class ScanEscapePressHandler : EscapePressHandler {

    public ScanPanelController scanPanelController;
    
    public override void HandleEscapePress() {
        if (scanPanelController.IsScanning) {
            scanPanelController.CancelScan();
        } else {
            scanPanelController.Hide();
        }
    }

}
