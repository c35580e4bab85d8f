/*
 * Builds a scrolling credits list from a translated string and loops a ship sprite across the
 * screen. ParseCredits turns the creditName and creditValue tagged sections into CreditLine
 * entries. ShowCredits then instantiates a header or text prefab for each entry under
 * contentParent. StartNewShipAnimation tweens a randomly chosen ship from left to right and calls
 * itself again when the tween completes, while Update scales the current ship's flames along the
 * animation curve.
 */
using DG.Tweening;
using QuestPlayer;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public class CreditsSceneController : MonoBehaviour
{
	public new Camera camera;
	public List<ShipSprite> shipSprites;
	private ShipSprite currentShipSprite;
	public TextMeshProUGUI text;
	public AnimationCurve flameAnimationCurve;
	public float flameAnimationDurationSec = 12f;
	private float time;
	public RectTransform contentParent;
	public TextMeshProUGUI headerPrefab;
	public TextMeshProUGUI textPrefab;
	
	/// <summary>
	/// One parsed credit entry; isHeader picks the header prefab over the text prefab.
	/// </summary>
	public struct CreditLine
	{
		public string text;
		public bool isHeader;

		public CreditLine(string text, bool isHeader) {
			this.text = text;
			this.isHeader = isHeader;
		}
	}

	private int prevShipSpriteIndex = -1;
	private readonly List<CreditLine> lines = new();
	private Vector3 scale = Vector3.one;
	
	private void Start() {
		ParseCredits();
		ShowCredits();
		StartNewShipAnimation();
	}

	private void ShowCredits() {
		for(var i = 0; i < lines.Count; i++) {
			CreditLine creditLine = lines[i];

			TextMeshProUGUI textMeshPro = Object.Instantiate(creditLine.isHeader ? headerPrefab : textPrefab);
			textMeshPro.text = creditLine.text;
			textMeshPro.transform.SetParent(contentParent, false);
			// Margins are (left, top, right, bottom). The first line gets 150 above it and the
			// last gets 80 below, leaving room at the ends of the list; a single line gets only
			// the top margin.
			if(i == 0) {
				textMeshPro.margin = new Vector4(0,150,0,0);
			} else if(i == lines.Count - 1) {
				textMeshPro.margin = new Vector4(0,0,0,80);
			}
		}
	}

	private void ParseCredits() {
		string fullCredits = "fullCredits".GetTranslation();
		// Steps one character at a time until a '<' starts a recognised tag; text outside those
		// tags and unknown tags are skipped.
		for(int i = 0; i < fullCredits.Length;) {
			if(fullCredits[i] != '<') {
				i++;
				continue;
			}
			if(GetText(fullCredits, "<creditValue>", "</creditValue>", false, ref i)) {
				continue;
			}
			if(GetText(fullCredits, "<creditName>", "</creditName>", true, ref i)) {
				continue;
			}
			i++;
		}
	}

	private bool GetText(string creditsText, string startingTag, string finishingTag, bool isHeader, ref int index) {
		// Matches only when the opening tag starts exactly at index, e.g.
		// <creditName>Team</creditName> adds the header line Team. The text runs up to the first
		// closing tag after index.
		if(creditsText.IndexOf(startingTag, index, System.StringComparison.InvariantCulture) == index) {
			int finishIndex = creditsText.IndexOf(finishingTag, index, System.StringComparison.InvariantCulture);
			if(finishIndex != -1) {
				string creditValue = creditsText.Substring(index + startingTag.Length, finishIndex - index - startingTag.Length);
				CreditLine creditLine = new CreditLine(creditValue, isHeader);
				lines.Add(creditLine);
				index = finishIndex + startingTag.Length;
				return true;
			}
			// An opening tag without a closing tag is stepped over and reported as no match.
			index = index + 1;
			return false;
		}
		return false;
	}

	private void StartNewShipAnimation() {
		if(currentShipSprite != null) {
			currentShipSprite.SetSpriteRendererEnabled(false);
		}

		int shipSpriteIndex;
		// Loops until the ship differs from the previous one; a single ship flies again.
		do {
			// Random.Range with ints excludes the upper bound, so every ship index can come up.
			shipSpriteIndex = Random.Range(0, shipSprites.Count);
		}
		while(shipSpriteIndex == prevShipSpriteIndex && shipSprites.Count > 1);

		currentShipSprite = shipSprites[shipSpriteIndex];
		// Keeps the ship 0.2 units inside the top and bottom of the orthographic view.
		float posY = Random.Range(-camera.orthographicSize + 0.2f, camera.orthographicSize - 0.2f);
		currentShipSprite.GetTransform().position = new Vector3(-1.5f, posY);
		currentShipSprite.SetSpriteRendererEnabled(true);
		prevShipSpriteIndex = shipSpriteIndex;
		// Flies from x -1.5 to 1.5 over 16 seconds at a fixed height; completion starts the next
		// flight, so flights repeat one after another.
		currentShipSprite.GetTransform().DOMove(new Vector3(1.5f, posY), 16f).OnComplete(StartNewShipAnimation);
	}

	public void OnBackButtonClicked() {
		Singleton<SceneLoader>.Instance.LoadLevel("Selection", false);
	}

	private void Update() {
		time += Time.deltaTime;
		// Only the x scale follows the curve; y and z stay 1. With the looping wrap mode set by
		// ResetAnimationCurve, the curve repeats every flameAnimationDurationSec seconds.
		scale.x = flameAnimationCurve.Evaluate(time / flameAnimationDurationSec);
		currentShipSprite.SetFlameScale(scale);
	}
	
	[ContextMenu("Reset Animation Curve")]
	private void ResetAnimationCurve() {
		// Removes the first key once per original key until the curve is empty, then rebuilds the
		// default flame pulse between 0.333 and 1.
		int length = flameAnimationCurve.keys.Length;
		for(int i = 0; i < length; i++) {
			flameAnimationCurve.RemoveKey(0);
		}
		flameAnimationCurve.AddKey(0f, 0.333f);
		flameAnimationCurve.AddKey(0.18f, 0.865f);
		flameAnimationCurve.AddKey(0.26f, 0.96f);
		flameAnimationCurve.AddKey(0.38f, 0.6f);
		flameAnimationCurve.AddKey(0.51f, 0.96f);
		flameAnimationCurve.AddKey(0.62f, 0.48f);
		flameAnimationCurve.AddKey(0.75f, 0.96f);
		flameAnimationCurve.AddKey(0.86f, 1f);
		flameAnimationCurve.AddKey(1f, 0.333f);
		flameAnimationCurve.postWrapMode = WrapMode.Loop;
	}
}
