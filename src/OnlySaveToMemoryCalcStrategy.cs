/*
 * Ignores all calculator input except saving, which still stores the displayed line through
 * SaveText.
 */
using UnityEngine;

public class OnlySaveToMemoryCalcStrategy : DummyCalcStrategy
{

	public CalculatorViewController calculatorViewController;

	public OnlySaveToMemoryCalcStrategy(CalculatorViewController calculatorViewController) {
		this.calculatorViewController = calculatorViewController;
	}

	public override void OnSaveButtonClicked()
	{
		calculatorViewController.SaveText();
	}

}
