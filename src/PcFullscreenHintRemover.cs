/*
 * Removes the listed hint indices from the sibling QuestTutorialController's hints once, on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(QuestTutorialController))]
public class PcFullscreenHintRemover : MonoBehaviour
{
	public List<int> hintsToDelete;

	void Awake()
	{
		var questTutorialController = GetComponent<QuestTutorialController>();
		this.hintsToDelete.Sort();
		// Removing from the highest index down keeps the earlier removals from shifting indices
		// still to come: [1,3] removes 3, then 1.
		for (var i = this.hintsToDelete.Count - 1; i >= 0; --i)
		{
			questTutorialController.hints.RemoveAt(this.hintsToDelete[i]);
		}
	}
}
