/*
 * Shows a star system's details in a panel that follows a docked world object on screen. Dock sets
 * the followed transform, and ShowInfo activates the panel and fills its texts and base icons.
 * Update projects the dock point each frame through the game and UI cameras into canvas space.
 * FindBestPosition tries four corner offsets around that point and keeps the one whose panel
 * overlaps the preferred area most. That choice also picks which entry of looses is shown.
 */
using System.Text;
using Lean;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class InfoPanelController : LeanLocalizedBehaviour
{
    public RectTransform canvasTransform;
    public Camera gameCamera;
    public Camera uiCamera;
    public RectTransform rectTransform;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI sectorNameText;
    public TextMeshProUGUI spectralClassText;
    public TextMeshProUGUI racesText;
    public TextMeshProUGUI basesLabel;
    public Image baseIcon1;
    public TextMeshProUGUI baseText1;
    public Image baseIcon2;
    public TextMeshProUGUI baseText2;
    public TextMeshProUGUI questNameText;

    public BaseSprites baseSprites;

    private Transform dockTransform;
    public RectTransform utilityRectTransform;
    public RectTransform prefferedAreaTransform;
    /// <summary>
    /// GetWorldCorners fills this buffer in the order bottom-left, top-left, top-right,
    /// bottom-right, so indices 0 and 2 give the two corners a CustomRect needs.
    /// </summary>
    private readonly Vector3[] corners = new Vector3[4];

    /// <summary>
    /// These are candidate positions of the panel's lower-left corner relative to the dock point,
    /// in utilityRectTransform's local units.
    /// </summary>
    private readonly Vector2[] lowerLeftCornerOffsets = new Vector2[]
    {
        new Vector2(-344, -380),
        new Vector2(-88, -380),
        new Vector2(-88, -45),
        new Vector2(-344, -45)
    };

    public GameObject[] looses;
    /// <summary>
    /// This stays 0 by default and keeps its previous value when no candidate overlaps the
    /// preferred area.
    /// </summary>
    private int bestOffsetIndex;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    private Image[] baseIcons;
    private TextMeshProUGUI[] baseTexts;

    private struct CustomRect
    {
        public Vector2 bottomLeft;
        public Vector2 topRight;

        public CustomRect(Vector2 bottomLeft, Vector2 topRight)
        {
            this.bottomLeft = bottomLeft;
            this.topRight = topRight;
        }
    }
    
    void Awake()
    {
        baseIcons = new Image[] {baseIcon1, baseIcon2};
        baseTexts = new TextMeshProUGUI[] {baseText1, baseText2};
    }

    private StarSystem starSystem;

    void Update ()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // Dock must be called first, since only Dock assigns dockTransform.
        Vector3 screenPos = gameCamera.WorldToScreenPoint(dockTransform.position);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, (Vector2) screenPos, uiCamera,
            out localPos);

        // Moving the helper to the dock point lets TransformPoint turn the offsets into world
        // positions around that point.
        utilityRectTransform.anchoredPosition = localPos;
        Vector2 offset = lowerLeftCornerOffsets[bestOffsetIndex];
        // The two upper offsets (y = -45) use a higher pivot; for example, offset (-88, -45) plus
        // (215, 300.5) places the panel at (127, 255.5) from the dock.
        Vector2 panelPivot = offset.y > -200 ? new Vector2(215, 300.5f) : new Vector2(215, 122.5f);
        rectTransform.transform.position = utilityRectTransform.TransformPoint(offset + panelPivot);

        for (int i = 0; i < looses.Length; i++)
        {
            var loose = looses[i];
            // Only the entry whose index matches the chosen offset is active, and any entries past
            // index 3 stay hidden.
            loose.SetActive(i == bestOffsetIndex);
        }
    }

    public void FindBestPosition()
    {
        prefferedAreaTransform.GetWorldCorners(corners);
        CustomRect prefferedAreaRect = new CustomRect(corners[0], corners[2]);

        Vector3 screenPos = gameCamera.WorldToScreenPoint(dockTransform.position);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, (Vector2) screenPos, uiCamera,
            out localPos);

        utilityRectTransform.anchoredPosition = localPos;
        // A candidate needs a positive overlap to win, and on a tie the earlier index is kept.
        float best = 0;
        for (int i = 0; i < lowerLeftCornerOffsets.Length; ++i)
        {
            Vector2 offset = lowerLeftCornerOffsets[i];
            Vector3 bottomLeft = utilityRectTransform.TransformPoint(offset);
            // The overlap test uses a fixed panel size of 432 by 490 in the helper's local units.
            Vector2 panelSize = new Vector2(432, 490);
            Vector3 topRight = utilityRectTransform.TransformPoint(offset + panelSize);
            CustomRect viewCornerRect = new CustomRect(bottomLeft, topRight);

            // This is interval intersection; for example, spans 100..532 and 400..900 give 532 -
            // 400 = 132, and disjoint spans go negative and clamp to 0.
            var overlapWidth = Mathf.Max(0, Mathf.Min(viewCornerRect.topRight.x, prefferedAreaRect.topRight.x) -
                                            Mathf.Max(viewCornerRect.bottomLeft.x, prefferedAreaRect.bottomLeft.x));
            var overlapHeight = Mathf.Max(0, Mathf.Min(viewCornerRect.topRight.y, prefferedAreaRect.topRight.y) -
                                             Mathf.Max(viewCornerRect.bottomLeft.y, prefferedAreaRect.bottomLeft.y));
            float result = overlapWidth * overlapHeight;
            if (result > best)
            {
                best = result;
                bestOffsetIndex = i;
            }
        }

        UpdatePosition();
    }

    public void ShowInfo(StarSystem starSystem)
    {
        gameObject.SetActive(true);
        this.starSystem = starSystem;
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        if (starSystem == null)
        {
            return;
        }
        
        // The translated title is used as a format string, with the translated system name as its
        // only argument.
        nameText.text = string.Format("infoPanelTitle".GetTranslation(true), starSystem.name.GetTranslation());
        sectorNameText.text = starSystem.sector.name.ToString().GetTranslation();
        // Format "0.#" shows 2 as "2" and 2.5 as "2.5", so the class reads like the spectral type
        // followed by "2".
        spectralClassText.text = starSystem.stellarClass.spectralType + starSystem.stellarClass.digit.ToString("0.#");
        basesLabel.enabled = starSystem.GetBases().Count > 0;
        questNameText.text = starSystem.HasQuest()
            ? ("quest" + starSystem.QuestName).GetTranslation()
            : "infoPanelQuestNone".GetTranslation();

        // There are only two slots, so slots past the base count are hidden and bases after the
        // second are not shown.
        for (int i = 0; i < 2; i++)
        {
            var icon = baseIcons[i];
            var text = baseTexts[i];
            if (starSystem.GetBases().Count <= i)
            {
                icon.enabled = false;
                text.enabled = false;
            }
            else
            {
                icon.enabled = true;
                text.enabled = true;
                var spaceBase = starSystem.GetBases()[i];
                var baseType = spaceBase.baseType;

                // A base type with no case here keeps the sprite left from a previously shown
                // system.
                switch (baseType)
                {
                    case BaseType.MilitaryBase:
                        icon.sprite = baseSprites.military;
                        break;
                    case BaseType.ScienceBase:
                        icon.sprite = baseSprites.science;
                        break;
                    case BaseType.BusinessCenter:
                        icon.sprite = baseSprites.business;
                        break;
                    case BaseType.PiratesBase:
                        icon.sprite = baseSprites.pirates;
                        break;
                    case BaseType.MedicalCenter:
                        icon.sprite = baseSprites.medical;
                        break;
                }

                text.text = baseType.GetTranslation();
            }
        }

        // The shared static builder is cleared before use. The races become a comma-separated
        // list, each with its first letter capitalized.
        StringBuilder.Clear();
        for (var i = 0; i < starSystem.races.Count; i++)
        {
            var race = starSystem.races[i];
            if (i > 0)
            {
                StringBuilder.Append(", ");
            }
            StringBuilder.Append(race.GetTranslation().FirstLetterToUpper());
        }

        racesText.text = StringBuilder.ToString();
    }

    public void Dock(Transform dockTransform)
    {
        this.dockTransform = dockTransform;
    }

    [System.Serializable]
    public struct BaseSprites
    {
        public Sprite science;
        public Sprite medical;
        public Sprite business;
        public Sprite military;
        public Sprite pirates;
    }

    public static readonly StringBuilder StringBuilder = new StringBuilder();

    /// <summary>
    /// This does nothing until ShowInfo has set a system.
    /// </summary>
    public override void UpdateTranslation(LeanTranslation translation)
    {
        UpdatePanel();
    }
}
