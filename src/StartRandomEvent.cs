/*
 * Button handler that makes the shared game start a random space quest through its debug entry
 * point.
 */
using UnityEngine;

public class StartRandomEvent : MonoBehaviour
{
	public void OnStartRandomEventButtonClicked()
	{
		GameController.Instance.Game.DebugStartRandomSpaceQuest();
	}
}
