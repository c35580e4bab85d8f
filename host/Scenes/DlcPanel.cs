/*
 * Builds the add-on panel under the main menu's root: a canvas that starts disabled, a close
 * button, one settings row per add-on, and a Dlc button under the parent that calls Show. Each row
 * gets its label, colours, check box, delete button and an inactive download panel with a 0 to 100
 * progress slider.
 */
using System.Linq;
using DlcSupport;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's add-on panel as its scene file would hold it: a button that shows it, a close
/// button and one row for each add-on that DlcController lists.
/// </summary>
public static class DlcPanel {
    public static DlcPanelController Build(Transform parent) {
        var root = Inspector.Inactive("DlcPanel", parent);
        var panel = root.AddComponent<DlcPanelController>();
        panel.canvas = root.AddComponent<Canvas>();
        // The canvas starts disabled, so the panel is hidden until Show is called from the Dlc
        // button.
        panel.canvas.enabled = false;
        panel.closeButton = Inspector.Child<Button>(root.transform, "Close");
        panel.closeButton.onClick.AddListener(panel.OnCloseButtonClicked);
        // Rows follow the order of DlcController's dlcInfos; with the two entries InitScene sets,
        // this makes a Music row and an HdTextures row.
        panel.dlcSettingsControllers = Singleton<DlcController>.Instance.dlcInfos.Select(info => Row(panel, info.name)).ToArray();
        // The Dlc button is created under the parent, not under the panel, so it stays outside the
        // panel's hidden canvas.
        Inspector.Child<Button>(parent, "Dlc").onClick.AddListener(panel.Show);
        root.SetActive(true);
        return panel;
    }

    private static DlcSettingsController Row(DlcPanelController panel, string dlcName) {
        var row = Inspector.Child<DlcSettingsController>(panel.transform, dlcName);
        row.dlcPanelController = panel;
        row.dlcName = dlcName;
        row.label = Inspector.Child<TextMeshProUGUI>(row.transform, "Label");
        row.enabledColor = Color.white;
        row.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1);
        // The toggle panel is the Button's own object, so checkBoxButton reads back that same
        // Button.
        row.togglePanel = Inspector.Child<Button>(row.transform, "Toggle").gameObject;
        row.checkBoxButton = row.togglePanel.GetComponent<Button>();
        row.checkBoxImage = Inspector.Child<Image>(row.togglePanel.transform, "Check");
        row.deleteButton = Inspector.Child<Button>(row.transform, "Delete");
        // The download panel starts inactive, and its slider runs up to 100.
        row.downloadPanel = Inspector.Inactive("Download", row.transform);
        row.sliderController = row.downloadPanel.AddComponent<SliderController>();
        row.sliderController.maxValue = 100;
        row.sliderController.countScrollBar = Inspector.Child<Scrollbar>(row.downloadPanel.transform, "Progress");
        return row;
    }
}
