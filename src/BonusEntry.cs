/*
 * A list entry that shows a line of bonus text next to a marker sprite. The sprite is picked from
 * six inspector sprites by a State that pairs a level (critical, important or normal) with new or
 * read. SetState stores the state and refreshes the marker. DropNewStatus moves a New state to the
 * Read state of the same level and also refreshes the marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BonusEntry : MonoBehaviour
{
	public enum State
	{
		CriticalNew,
		CriticalRead,
		ImportantNew,
		ImportantRead,
		NormalNew,
		NormalRead
	}

	public Image markerImage;

	public TextMeshProUGUI bonusText;

	public Sprite criticalNew;

	public Sprite criticalRead;

	public Sprite importantNew;

	public Sprite importantRead;

	public Sprite normalNew;

	public Sprite normalRead;

	private State state;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Uses activeInHierarchy, so this returns false even after Show while any parent object is
	/// inactive.
	/// </summary>
	public bool IsVisible()
	{
		return gameObject.activeInHierarchy;
	}

	public void SetState(State state)
	{
		this.state = state;
		UpdateMarker();
	}

	public void SetText(string text)
	{
		// The label is only assigned when the text differs, so calling this with the same string
		// does nothing.
		if (bonusText.text != text)
		{
			bonusText.text = text;
		}
	}

	private void UpdateMarker()
	{
		switch (state)
		{
		case State.CriticalNew:
			markerImage.sprite = criticalNew;
			break;
		case State.CriticalRead:
			markerImage.sprite = criticalRead;
			break;
		case State.ImportantNew:
			markerImage.sprite = importantNew;
			break;
		case State.ImportantRead:
			markerImage.sprite = importantRead;
			break;
		case State.NormalNew:
			markerImage.sprite = normalNew;
			break;
		case State.NormalRead:
			markerImage.sprite = normalRead;
			break;
		}
	}

	public void DropNewStatus()
	{
		// Read states fall through unchanged, but the marker is still refreshed below.
		switch (state)
		{
		case State.CriticalNew:
			state = State.CriticalRead;
			break;
		case State.ImportantNew:
			state = State.ImportantRead;
			break;
		case State.NormalNew:
			state = State.NormalRead;
			break;
		}
		UpdateMarker();
	}
}
