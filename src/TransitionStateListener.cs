/*
 * Shows or hides a set of mesh renderers; a finished animation hides them all.
 */
using UnityEngine;


public class TransitionStateListener : MonoBehaviour
{
   public GameObject transitionGameObject;

   public MeshRenderer[] meshRenderers;

   public void SetVisible(bool visible)
   {
      foreach (var meshRenderer in meshRenderers)
      {
         meshRenderer.enabled = visible;
      }
   }

   public void OnAnimationFinished()
   {
      SetVisible(false);
   }
}
