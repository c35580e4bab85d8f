/*
 * While this component is enabled, it listens for the jump animation nearing its end, and at that
 * moment shows a translated OK dialog if the game reports that a delivery was just delayed.
 */
using QuestPlayer;
using UnityEngine;

public class DeliveryFailedListener : MonoBehaviour
{
	public JumpAnimatorController jumpAnimatorController;

	private void OnEnable()
	{
		jumpAnimatorController.AnimationAlmostFinished += OnAnimationAlmostFinished;
	}

	private void OnDisable()
	{
		jumpAnimatorController.AnimationAlmostFinished -= OnAnimationAlmostFinished;
	}

	private void OnAnimationAlmostFinished()
	{
		if (Singleton<GameController>.Instance.Game.IsJustDelayedDelivery)
		{
			Singleton<DialogBoxController>.Instance.ShowOkState("deliveryFailed".GetTranslation(true), null);
		}
	}
}
