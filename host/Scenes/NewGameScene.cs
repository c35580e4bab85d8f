using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the NewGame scene (ranger name and ship class) as its scene file would hold it.</summary>
public static class NewGameScene {
    public static void Build() {
        var root = Inspector.Inactive("NewGame");
        var controller = root.AddComponent<NewGameSceneController>();

        // The name field: a legacy InputField that takes the typing, its label shown by RangerNameTextInput.
        var inputField = Inspector.Child<InputField>(root.transform, "RangerName");
        var name = inputField.gameObject;
        inputField.textComponent = Inspector.Child<Text>(name.transform, "Text");
        Inspector.Child<TextMeshProUGUI>(name.transform, "Label");
        name.AddComponent<RangerNameTextInput>().allowedCharsTextAsset = Inspector.Text("Data/RangerNameChars");
        controller.rangerNameInputField = inputField;

        // One radio button a ship class, in the order of the class ids.
        var classes = Inspector.Child<RadioGroupController>(root.transform, "ShipClass");
        classes.radioButtonIndicators = new RadioButtonIndicator[3];
        for (int i = 0; i < classes.radioButtonIndicators.Length; i++) {
            var indicator = Inspector.Child<Image>(classes.transform, "Class" + i).gameObject;
            indicator.AddComponent<Button>();
            classes.radioButtonIndicators[i] = indicator.AddComponent<RadioButtonIndicator>();
        }
        controller.radioGroupController = classes;

        Inspector.Child<Button>(root.transform, "Back").onClick.AddListener(controller.OnBackButtonClicked);
        Inspector.Child<Button>(root.transform, "Next").onClick.AddListener(controller.OnNextButtonClicked);
        root.SetActive(true);
    }
}
