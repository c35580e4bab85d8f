/*
 * Builds the Final scene: a canvas with a self-scrolling text view and the navigation buttons,
 * each wired to FinalSceneController. The text sits inside the scroll content, which also carries
 * a ContentSizeFitter and a LayoutElement the controller holds. Two separate buttons, Next and
 * BigNext, both call OnNextButtonClicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds the Final scene (intro pages, tutorial offer, the ending) as its scene file would hold it.</summary>
public static class FinalScene {
    public static void Build() {
        var root = Inspector.Inactive("Final");
        root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        var controller = root.AddComponent<FinalSceneController>();

        // The page text in a scroll view that scrolls itself; its scrollbar is hidden while the text fits.
        var scrollRect = Inspector.Child<ScrollRect>(root.transform, "Scroll");
        scrollRect.content = Inspector.Child<RectTransform>(scrollRect.transform, "Content");
        scrollRect.verticalScrollbar = Inspector.Child<Scrollbar>(scrollRect.transform, "Scrollbar");
        // The scrollbar starts inactive, so it stays hidden until the controller shows it.
        scrollRect.verticalScrollbar.gameObject.SetActive(false);
        controller.autoScroll = scrollRect.gameObject.AddComponent<AutoScroll>();
        controller.autoScroll.scrollRect = scrollRect;
        controller.text = Inspector.Child<TextMeshProUGUI>(scrollRect.content, "Text");
        controller.contentSizeFitter = scrollRect.content.gameObject.AddComponent<ContentSizeFitter>();
        controller.layoutElement = scrollRect.content.gameObject.AddComponent<LayoutElement>();

        controller.loadSaveButton = Button(root, "LoadSave", controller.LoadSave).gameObject;
        controller.gotoMenuButton = Button(root, "Menu", controller.ShowMenu).gameObject;
        // The small Next button is held only as a GameObject.
        controller.nextButtonGameObject = Button(root, "Next", controller.OnNextButtonClicked).gameObject;
        // BigNext is held twice: as the Button in nextButton and as its GameObject in
        // bigNextButton, and its label is the child Text.
        controller.nextButton = Button(root, "BigNext", controller.OnNextButtonClicked);
        controller.bigNextButton = controller.nextButton.gameObject;
        controller.nextButtonText = Inspector.Child<TextMeshProUGUI>(controller.bigNextButton.transform, "Text");
        root.SetActive(true);
    }

    /// <summary>
    /// Same wiring as Panels.Button: a named child Button with one click listener.
    /// </summary>
    private static Button Button(GameObject root, string name, UnityEngine.Events.UnityAction onClick) {
        var button = Inspector.Child<Button>(root.transform, name);
        button.onClick.AddListener(onClick);
        return button;
    }
}
