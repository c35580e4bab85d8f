/*
 * A strategy that ignores all calculator input; only OnSaveButtonClicked is virtual, for
 * subclasses to override.
 */
using UnityEngine;

public class DummyCalcStrategy : ICalcStrategy
{

	public void OnDeleteButtonClicked() {
	}
	
	public void OnClearButtonClicked() {
	}
	
	public void OnButtonClicked(string ch) {
	}
	
	public void OnEvaluateButtonClicked() {
		
	}

	public virtual void OnSaveButtonClicked() {
	}

}
