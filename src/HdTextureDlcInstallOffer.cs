/*
 * Component that, through its private accept handler, shows the DLC panel and then calls Process
 * on the HD-texture settings controller.
 */
using UnityEngine;

public class HdTextureDlcInstallOffer : MonoBehaviour {
    public DlcPanelController dlcPanelController;
    public DlcSettingsController hdTexturesController;

	void Start () {
		
	}
	
    private void OnAccepted(DialogBoxController controller)
    {
        dlcPanelController.Show();
        hdTexturesController.Process();
    }
}
