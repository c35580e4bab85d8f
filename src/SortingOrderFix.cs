/*
 * Copies the inspector sorting order onto this object's Canvas at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SortingOrderFix : MonoBehaviour
{
    public int sortingOrder;

    void Start()
    {
        GetComponent<Canvas>().sortingOrder = sortingOrder;
    }
}
