/*
 * Runs a calculator panel. Keyboard input is read each frame, and button handlers forward to the
 * current ICalcStrategy. The strategy decides whether an input edits the shared Calculator,
 * evaluates it, saves to memory or does nothing. Every edit and result goes through UpdateText,
 * which spaces out operators, records lastText and the error flag, and scrolls the history to the
 * bottom one frame later. A successful evaluation leaves its line in the history list and clones a
 * fresh empty line to type into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QuestPlayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Object = UnityEngine.Object;

public class CalculatorViewController : MonoBehaviour
{
	public CalculatorMemory calcMemory;
	public ScrollRect historyScrollRect;
	public Transform historyListTransform;
	public TextMeshProUGUI displayText;
	
	internal readonly Calculator calculator = new();
	private readonly StringBuilder stringBuilder = new();
	private string lastText = string.Empty;
	private bool isError;
	
	public ICalcStrategy dummyStrategy;
	public ICalcStrategy defaultStrategy;
	public ICalcStrategy onlyMemoryStrategy;
	/// <summary>
	/// Active strategy; Awake sets it to defaultStrategy, and only SetStrategy replaces it.
	/// </summary>
	private ICalcStrategy calcStrategy;
	public Canvas canvas;

	/// <summary>
	/// Only these keyboard characters reach OnButtonClicked; others such as letters or '=' are
	/// dropped here, and '=' is handled through the KeyCode checks below.
	/// </summary>
	private readonly HashSet<char> allowedChars = new()
	{ '/', '(', ')', '^', '*', '+', '-', '.', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
	
	public event Action<double> ResultEvaluated;

	public event Action<string> SavedToMemory;
	
	private void Awake() {
		dummyStrategy = new DummyCalcStrategy();
		defaultStrategy = new DefaultCalcStrategy(this);
		onlyMemoryStrategy = new OnlySaveToMemoryCalcStrategy(this);
		calcStrategy = defaultStrategy;
	}
	
	private void Update() {
		// Input is ignored while the calculator canvas is hidden, so typing elsewhere does not
		// edit the expression.
		if(!canvas.isActiveAndEnabled) return;
		
		string inputString = Input.inputString;
		for (int i = 0; i < inputString.Length; i++) {
			char ch = inputString[i];
			switch(ch) {
				case (char)8: // backspace
					calcStrategy.OnDeleteButtonClicked();
					continue;
				case (char)10: // enter
					calcStrategy.OnEvaluateButtonClicked();
					continue;
			}
			if(allowedChars.Contains(ch)) {
				calcStrategy.OnButtonClicked(ch.ToString());
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Delete)) {
			calcStrategy.OnClearButtonClicked();
		}
		// Return and keypad Enter arrive through inputString above, so only the equals keys are
		// checked here.
		if(Input.GetKeyDown(KeyCode.KeypadEquals) || Input.GetKeyDown(KeyCode.Equals)) {
			calcStrategy.OnEvaluateButtonClicked();
		}
		if(Input.GetKeyDown(KeyCode.F5)) {
			calcStrategy.OnSaveButtonClicked();
		}
	}

	public void SetStrategy(ICalcStrategy calcStrategy) {
		this.calcStrategy = calcStrategy;
	}

	public void OnDeleteButtonClicked() {
		calcStrategy.OnDeleteButtonClicked();
	}
	
	internal void ShowCalcString() {
		string str = calculator.GetString();
		if(string.IsNullOrEmpty(str)) {
			// An empty expression is shown as a single space, which SaveText also treats as
			// nothing to save.
			str = " ";
		}
		UpdateText(str, false);
	}
	
	public void OnClearButtonClicked() {
		calcStrategy.OnClearButtonClicked();
	}
	
	public void OnButtonClicked(string ch) {
		calcStrategy.OnButtonClicked(ch);
	}
	
	public void OnEvaluateButtonClicked() {
		calcStrategy.OnEvaluateButtonClicked();
	}

	internal void Evaluate() {
		bool isError = false;
		string resultText;
		string calcString = calculator.GetString();
		try {
			double result = calculator.Evaluate();
			// Infinite or NaN results are shown as an error and do not raise ResultEvaluated.
			if(double.IsInfinity(result) || double.IsNaN(result)) {
				isError = true;
				resultText = calcString +"="+ "calculatorError".GetTranslation();
			}
			else {
				// Shows up to three decimals and drops trailing zeros, e.g. 1/3 shows as 0.333 and
				// 2.50 as 2.5.
				resultText = calcString +"="+ result.ToString("0.###");
				ResultEvaluated?.Invoke(result);
			}
		}
		catch(DivideByZeroException) {
			isError = true;
			resultText = calcString +"="+ "calculatorErrorDivideByZero".GetTranslation();
		}
		catch(Exception) {
			isError = true;
			resultText = calcString +"="+ "calculatorError".GetTranslation();
		}
		UpdateText(resultText, isError);
		if(!isError) {
			// Only on success, the finished line stays in the history and a cloned, emptied text
			// under historyListTransform becomes the new display, so later edits start a new row.
			displayText = Object.Instantiate(displayText);
			displayText.text = string.Empty;
			displayText.transform.SetParent(historyListTransform, false);
		}
	}

	public void OnSaveButtonClicked() {
		SaveText();
	}

	internal void SaveText() {
		// Skips empty or blank text and error lines. After a successful Evaluate, lastText still
		// holds the spaced result line, so it can still be saved.
		if(lastText != string.Empty && lastText != " " && !isError) {
			calcMemory.Add(lastText);
			SavedToMemory?.Invoke(lastText);
		}
	}

	private void UpdateText(string text, bool isError) {
		this.isError = isError;
		stringBuilder.Clear();
		stringBuilder.Append(text);
		// Pads each operator and '=' with spaces, e.g. 12+3=15 becomes 12 + 3 = 15.
		stringBuilder.Replace("+", " + ");
		stringBuilder.Replace("-", " - ");
		stringBuilder.Replace("*", " * ");
		stringBuilder.Replace("/", " / ");
		stringBuilder.Replace("=", " = ");
		stringBuilder.Replace("^", " ^ ");
		lastText = stringBuilder.ToString();
		displayText.text = lastText;
		StartCoroutine(ShowHistoryBottom());
	}
	
	private IEnumerator ShowHistoryBottom() {
		// Waits one frame so the layout includes the new text before scrolling; a zero normalized
		// position is the bottom of the list.
		yield return null;
		historyScrollRect.normalizedPosition = Vector2.zero;
	}
}
