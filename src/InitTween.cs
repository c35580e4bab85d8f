/*
 * Calls DOTween's initialization when this component's object awakes.
 */
using DG.Tweening;
using UnityEngine;

public class InitTween : MonoBehaviour
{
    private void Awake()
    {
        DOTween.Init();
    }
}
