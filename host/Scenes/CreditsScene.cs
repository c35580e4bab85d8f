/*
 * Builds the Credits scene: a controller with its camera, two animated ship sprites, a content
 * parent and two text prefabs, plus a Back button wired to the controller. All of it is assembled
 * under an inactive root and woken by the last SetActive.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>Builds the Credits scene as its scene file would hold it.</summary>
public static class CreditsScene {
    public static void Build() {
        var root = Inspector.Inactive("Credits");
        root.AddComponent<UIHierarchyController>();
        var credits = root.AddComponent<CreditsSceneController>();
        credits.camera = Inspector.Child<Camera>(root.transform, "Camera");
        credits.shipSprites = new List<ShipSprite> { Ship(root, "Ship1"), Ship(root, "Ship2") };
        // A flat curve: both keys hold 0.333, so the flame value stays constant across the curve's
        // 0 to 1 range.
        credits.flameAnimationCurve = new AnimationCurve(new Keyframe(0f, 0.333f), new Keyframe(1f, 0.333f));
        credits.contentParent = Inspector.Child<RectTransform>(root.transform, "Content");
        credits.headerPrefab = Prefab("Header");
        credits.textPrefab = Prefab("Text");
        Panels.Button(root, "Back", credits.OnBackButtonClicked);
        root.AddComponent<CreditSceneEscapePressHandler>();
        root.SetActive(true);
    }

    /// <summary>
    /// Each ship has a Flame and a Hull sprite, but only the flame goes into the flames list.
    /// </summary>
    private static ShipSprite Ship(GameObject root, string name) {
        var ship = Inspector.Inactive(name, root.transform);
        var flame = Inspector.Child<SpriteRenderer>(ship.transform, "Flame");
        Inspector.Child<SpriteRenderer>(ship.transform, "Hull");
        var sprite = ship.AddComponent<ShipSprite>();
        sprite.flames = new List<Transform> { flame.transform };
        ship.SetActive(true);
        return sprite;
    }

    /// <summary>
    /// The prefab object comes from EngineLoop.MakePrefab, and the text component added to it is
    /// what the controller stores as a prefab.
    /// </summary>
    private static TextMeshProUGUI Prefab(string name) {
        var prefab = EngineLoop.MakePrefab(new GameObject(name));
        return prefab.AddComponent<TextMeshProUGUI>();
    }
}
