/*
 * Once at start, places this hint toward the player's system relative to the tutorial quest
 * system. The sign of each anchored offset follows which side of the tutorial system the player is
 * on.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class HintPositionUpdater : MonoBehaviour
{
    private void Start()
    {
        var rectTransform = GetComponent<RectTransform>();
        var tutorPosition = GameController.Instance.Game.gameModeTutorial.tutorialQuestSystem.position;
        var presentStarSystem = GameController.Instance.Game.GetPlayerStarSystem();
        var xSign = presentStarSystem.position.x > tutorPosition.x ? 1 : -1;
        var ySign = presentStarSystem.position.y > tutorPosition.y ? 1 : -1;

        // The vertical offset is divided by the screen's aspect ratio: at 1920×1080 the 300
        // becomes about 169.
        rectTransform.anchoredPosition = new Vector2(xSign * 500, ySign * 300 / (1f * Screen.width / Screen.height));
    }
}
