/*
 * Lets callers set a slider's value without firing its onValueChanged listeners.
 */
using UnityEngine.UI;


public class CustomSlider : Slider
{
   public void SetNoCallback(float value)
   {
      Set(value, false);
   }
}
