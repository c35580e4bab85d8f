/*
 * Shows one calculator memory cell's string and keeps its id, passing remove clicks to a listener
 * that receives this view and can read that id.
 */
using TMPro;
using UnityEngine;

public class MemoryCellView : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int id;

    private IMemoryCellViewListener listener;

    public void SetMemoryCell(CalculatorMemory.MemoryCell memoryCell)
    {
        text.text = memoryCell.str;
        id = memoryCell.id;
    }

    public void SetListener(IMemoryCellViewListener listener)
    {
        this.listener = listener;
    }

    /// <summary>
    /// With no listener set, the click is ignored.
    /// </summary>
    public void OnRemoveButtonClicked()
    {
        if (listener != null)
        {
            listener.OnMemoryCellViewRemoveButtonClicked(this);
        }
    }

    public interface IMemoryCellViewListener
    {
        void OnMemoryCellViewRemoveButtonClicked(MemoryCellView memoryCellView);
    }
}
