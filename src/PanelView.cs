/*
 * Base for panels with hooks for setup, teardown, appearing and disappearing.
 */
using UnityEngine;

public abstract class PanelView : MonoBehaviour
{
    public abstract void Init();
    public abstract void Dispose();
    public abstract void OnAppeared();
    public abstract void OnDisappeared();
}
