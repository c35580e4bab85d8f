/*
 * Normal calculator behaviour: each edit changes the view controller's Calculator and redraws it,
 * while evaluating and saving go to the controller's Evaluate and SaveText.
 */
using UnityEngine;

public class DefaultCalcStrategy : ICalcStrategy
{
	
	public CalculatorViewController calculatorViewController;

	public DefaultCalcStrategy(CalculatorViewController calculatorViewController)
	{
		this.calculatorViewController = calculatorViewController;
	}

	public void OnDeleteButtonClicked() {
		calculatorViewController.calculator.DeleteLastChar();
		calculatorViewController.ShowCalcString();
	}
	
	public void OnClearButtonClicked() {
		calculatorViewController.calculator.Clear();
		calculatorViewController.ShowCalcString();
	}
	
	public void OnButtonClicked(string ch) {
		// Only the first character of ch is used, e.g. "7" adds '7'; the view is redrawn after
		// every edit.
		calculatorViewController.calculator.AddChar(ch[0]);
		calculatorViewController.ShowCalcString();
	}
	
	public void OnEvaluateButtonClicked() {
		calculatorViewController.Evaluate();
	}

	public void OnSaveButtonClicked()
	{
		calculatorViewController.SaveText();
	}
}
