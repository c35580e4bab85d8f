/*
 * Runs the sliding side panel with its status, quest and misc tabs. SetStarSystem receives the
 * current system, sizes the panel and docking buttons by its base count, and redraws the selected
 * tab. A tab click shows the panel if it is hidden, moves the toggle selector, and activates one
 * content object while telling the old PanelView it disappeared and the new one it appeared.
 * Hiding and showing slide the panel and popup area and switch the camera to or from fullscreen
 * over the same half second.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TextPanelController : MonoBehaviour
{
	/// <summary>
	/// These tab indexes are shared with OnToggleClicked and with the toggles controller's labels;
	/// any other index makes UpdateContent throw.
	/// </summary>
	public const int StatusPanel = 0;
	public const int QuestPanel = 1;
	public const int MiscPanel = 2;

	public event Action<int> SelectedTabChanged;

	public RectTransform textPanelTransform;
	public TextPanelTogglesController textPanelTogglesController;
	public float visiblePositionX;
	public float hiddenPositionX;
	public RectTransform arrowImage;
	public DockingButton dockingButton0;
	public DockingButton dockingButton1;
	public SpaceCameraAnimator spaceCameraAnimator;
	public RectTransform popupArea;
	public RectTransform popupAreaPositionOpen;
	public RectTransform popupAreaPositionClosed;
	public QuestPanelView questPanelView;
	public PanelView statusPanelView;
	public PanelView hintsPanelView;
	public GameObject statusPanel;
	public GameObject miscPanel;
	public GameObject questPanel;
	public GameObject questPanelEmpty;
	public AudioClip panelAnimationAudioClip;
	public BottomOffsets bottomOffsets;
	private RectTransform rectTransform;
	private StarSystem starSystem;
	private int selectedIndex = 0;
	private bool isHidden = false;
	private PanelView panelView;

	private int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			selectedIndex = value;
			UpdateContent();

			if (SelectedTabChanged != null)
			{
				SelectedTabChanged.Invoke(selectedIndex);
			}
		}
	}


	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		// The three views are initialised once here and disposed in OnDestroy, so the status view
		// keeps its game subscriptions for this object's lifetime.
		questPanelView.Init();
	    statusPanelView.Init();
	    hintsPanelView.Init();
	}

	void OnDestroy()
	{
		questPanelView.Dispose();
		statusPanelView.Dispose();
		hintsPanelView.Dispose();
	}

	public void OnHideButtonClicked()
	{
		SoundManager.Instance.PlayOneShot(panelAnimationAudioClip);

		if (isHidden)
		{
			Show();
		}
		else
		{
			Hide();
		}

		isHidden = !isHidden;
	}

	public void OnToggleClicked(int index)
	{
		if (isHidden)
		{
			isHidden = false;
			Show();
		}

		textPanelTogglesController.Select(index);
		SelectedIndex = index;
	}

	private void UpdateContent()
	{
		switch (selectedIndex)
		{
			case StatusPanel:
				statusPanel.SetActive(true);
				questPanel.SetActive(false);
				questPanelEmpty.SetActive(false);
				miscPanel.SetActive(false);
			    SetPanelView(statusPanelView);
				break;
			case QuestPanel:
				// Without a quest, the placeholder shows and no view becomes active, so the
				// previous view only receives OnDisappeared.
				if (starSystem.HasQuest())
				{
					questPanel.SetActive(true);
					questPanelView.ShowQuestInfo(starSystem);
					questPanelEmpty.SetActive(false);
					SetPanelView(questPanelView);
				}
				else
				{
					questPanel.SetActive(false);
					questPanelEmpty.SetActive(true);
					SetPanelView(null);
				}

				statusPanel.SetActive(false);
				miscPanel.SetActive(false);
				break;
			case MiscPanel:
				SetPanelView(hintsPanelView);
				
                statusPanel.SetActive(false);
				questPanel.SetActive(false);
				questPanelEmpty.SetActive(false);
				miscPanel.SetActive(true);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

    /// <summary>
    /// The old view hears OnDisappeared before the new one hears OnAppeared. Picking the same tab
    /// again repeats both on one view, so the status view marks its entries read and then stops
    /// blinking.
    /// </summary>
    private void SetPanelView(PanelView newPanelView)
    {
        if (panelView != null)
        {
            panelView.OnDisappeared();
        }

        panelView = newPanelView;
        if (panelView != null)
        {
            panelView.OnAppeared();
        }
    }

    public void OnSelectedToggleClicked()
	{
		if (isHidden)
		{
			isHidden = false;
			Show();
		}
	}

	/// <summary>
	/// Panel bottom offsets, chosen by how many bases the system has, one for each count.
	/// </summary>
	[Serializable]
	public struct BottomOffsets
	{
		public float zeroBaseBottomOffset;
		public float oneBaseBottomOffset;
		public float twoBasesBottomOffset;
	}

	private void Hide()
	{
		// Mirroring the arrow horizontally points it the other way while the panel is tucked away.
		arrowImage.localScale = new Vector3(-1, 1, 1);
		float duration = 0.5f;
		textPanelTransform.DOAnchorPos(new Vector2(hiddenPositionX, textPanelTransform.anchoredPosition.y), duration);
		spaceCameraAnimator.ToggleFullscreen(true, duration);
		popupArea.DOAnchorPos(popupAreaPositionClosed.anchoredPosition, duration);
	}

	private void Show()
	{
		arrowImage.localScale = new Vector3(1, 1, 1);
		float duration = 0.5f;
		textPanelTransform.DOAnchorPos(new Vector2(visiblePositionX, textPanelTransform.anchoredPosition.y), duration);
		spaceCameraAnimator.ToggleFullscreen(false, duration);
		popupArea.DOAnchorPos(popupAreaPositionOpen.anchoredPosition, duration);
	}

	public void SetStarSystem(StarSystem starSystem)
	{
		this.starSystem = starSystem;

		List<SpaceBase> bases = starSystem.GetBases();
		// Only counts 0, 1 and 2 are handled; any other count leaves the offset and the docking
		// buttons as they were.
		switch (starSystem.BaseCount)
		{
			case 0:
				this.rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottomOffsets.zeroBaseBottomOffset);
				dockingButton0.Interactable = false;
				dockingButton1.Interactable = false;
				break;
			case 1:
				// With one base, the second button stays disabled and is not refreshed.
				this.rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottomOffsets.oneBaseBottomOffset);
				dockingButton0.Show(bases[0]);
				dockingButton0.Interactable = true;
				dockingButton1.Interactable = false;
				break;
			case 2:
				this.rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottomOffsets.twoBasesBottomOffset);
				dockingButton0.Show(bases[0]);
				dockingButton1.Show(bases[1]);
				dockingButton0.Interactable = true;
				dockingButton1.Interactable = true;
				break;
		}

		UpdateContent();
	}

	public void OnDockingButtonClicked(int index)
	{
		List<SpaceBase> bases = starSystem.GetBases();
		// An index past the system's bases is ignored, for example button 1 in a one-base system.
		if (bases.Count > index)
		{
			GameController.Instance.Game.DockSpaceBase(bases[index]);
		}
	}
}
