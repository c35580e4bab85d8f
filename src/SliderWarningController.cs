/*
 * Shows the warning object only while the slider's value differs from the value it had when this
 * component was last enabled; listening stops on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderWarningController : MonoBehaviour
{
    public SliderController sliderController;
    public GameObject warning;
    private int initialValue;

    void OnEnable()
    {
        initialValue = sliderController.Value;
        warning.SetActive(false);
        sliderController.ValueChanged += SliderControllerOnValueChanged;
    }

    void OnDisable()
    {
        sliderController.ValueChanged -= SliderControllerOnValueChanged;
    }

    private void SliderControllerOnValueChanged()
    {
        warning.SetActive(sliderController.Value != initialValue);
    }
}
