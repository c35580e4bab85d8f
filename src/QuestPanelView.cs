/*
 * Shows a star system's quest: its translated name, a description whose placeholders are filled
 * with highlighted values, and two lamps for the player's last attempt. The description comes back
 * through OnGetDescription, which uses the star system stored by ShowQuestInfo. Init and Dispose
 * do nothing, while appearing and disappearing show and hide the start button.
 */
using System.Collections;
using System.Text;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class QuestPanelView : PanelView
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public Image leftLamp;
    public Image rightLamp;
    public ScrollRect scrollRect;
    public GameObject startQuestButton;
    public Color highlightColor;

    private StarSystem starSystem;
    private readonly StringBuilder stringBuilder = new StringBuilder();

    public void ShowQuestInfo(StarSystem starSystem)
    {
        this.starSystem = starSystem;

        // The scroll reset is applied one frame later, after this call and its text updates have
        // run.
        StartCoroutine(ScrollRectToTop());

        nameText.text = ("quest" + starSystem.QuestName).GetTranslation();
        GameController.Instance.GetQuestDescription(starSystem, OnGetDescription);
        SetLampColors();
    }

    public void OnGetDescription(string description)
    {
        // A null description leaves the previous text in place.
        stringBuilder.Clear();

        if (description != null)
        {
            var game = GameController.Instance.Game;

            stringBuilder.Append("<line-indent=3em>");
            stringBuilder.Append(description);
            stringBuilder.Replace("<FromPlanet>", starSystem.PlanetTextConsts.fromPlanet.WrapWithColorTag());
            stringBuilder.Replace("<ToPlanet>", starSystem.PlanetTextConsts.toPlanet.WrapWithColorTag());
            stringBuilder.Replace("<FromStar>", starSystem.name.GetTranslation().WrapWithColorTag());
            // The FromStar and ToStar placeholders both take the same star's name, Player and
            // Ranger both take the player's name, and Day is always 1.
            stringBuilder.Replace("<ToStar>", starSystem.name.GetTranslation().WrapWithColorTag());
            var playerNameColored = game.playerName.WrapWithColorTag();
            stringBuilder.Replace("<Player>", playerNameColored);
            stringBuilder.Replace("<Ranger>", playerNameColored);
            stringBuilder.Replace("<Day>", "1".WrapWithColorTag());
            stringBuilder.Replace("<Date>", QuestRunner.FormatDate(game.date).WrapWithColorTag());
            stringBuilder.Replace("<Money>", game.GetQuestReward(starSystem).ToString().WrapWithColorTag());
            stringBuilder.Replace("<CurDate>", QuestRunner.FormatDate(game.date).WrapWithColorTag());
            // The generic color markers use the inspector's highlightColor as RGBA hex, while the
            // values above use WrapWithColorTag.
            stringBuilder.Replace("<clr>", string.Format("<color=#{0}>", highlightColor.ToHexStringRGBA()));
            stringBuilder.Replace("<clrEnd>", "</color>");
            descriptionText.text = stringBuilder.ToString();
        }
    }

    private IEnumerator ScrollRectToTop()
    {
        yield return null;
        scrollRect.normalizedPosition = Vector2.one;
    }

    private void SetLampColors()
    {
        // The lamps follow the player's current star system. Success lights only the left lamp,
        // failure only the right, and any other status neither. Only alpha changes, so each lamp
        // keeps its color.
        if (GameController.Instance.Game.GetPlayerStarSystem().QuestLastAttemptStatus == StarSystem.LastAttempStatus.Succeed)
        {
            var color = leftLamp.color;
            color.a = 1;
            leftLamp.color = color;

            color = rightLamp.color;
            color.a = 0;
            rightLamp.color = color;
        }
        else if (GameController.Instance.Game.GetPlayerStarSystem().QuestLastAttemptStatus == StarSystem.LastAttempStatus.Failed)
        {
            var color = leftLamp.color;
            color.a = 0;
            leftLamp.color = color;

            color = rightLamp.color;
            color.a = 1;
            rightLamp.color = color;
        }
        else
        {
            var color = leftLamp.color;
            color.a = 0;
            leftLamp.color = color;

            color = rightLamp.color;
            color.a = 0;
            rightLamp.color = color;
        }
    }

    public override void Init()
    {

    }

    public override void Dispose()
    {

    }

    public override void OnAppeared()
    {
        startQuestButton.SetActive(true);
    }

    public override void OnDisappeared()
    {
        startQuestButton.SetActive(false);
    }
}
