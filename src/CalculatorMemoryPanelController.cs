/*
 * Mirrors the calculator memory as a grid of cell views. Enabling the panel destroys the old
 * views, subscribes to new-cell events and rebuilds views from the current cells. Disabling
 * unsubscribes, so cells added while hidden appear at the next enable. A view's remove button
 * deletes the cell from memory by id and destroys that view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorMemoryPanelController : MonoBehaviour, MemoryCellView.IMemoryCellViewListener {
    public CalculatorMemory calcMemory;

    public MemoryCellView memoryCellViewPrefab;

    public Transform gridTransform;
    public ScrollRect scrollRect;
    public ThemeApplier themeApplier;

    private readonly List<GameObject> cells = new List<GameObject>();

    private void OnEnable() {
        Clear();
        calcMemory.MemoryCellAdded += OnMemoryCellAdded;
        var memoryCells = calcMemory.GetMemoryCells();
        for (var i = 0; i < memoryCells.Count; i++) {
            var cell = memoryCells[i];
            AddMemoryCell(cell);
        }
    }

    private void OnDisable() {
        calcMemory.MemoryCellAdded -= OnMemoryCellAdded;
    }

    private void OnMemoryCellAdded(CalculatorMemory.MemoryCell memoryCell) {
        AddMemoryCell(memoryCell);
    }

    public void Clear() {
        foreach (var cell in cells) {
            Destroy(cell);
        }
        cells.Clear();
        // Waiting one frame lets the grid lay out before it scrolls to the top.
        StartCoroutine(ShowTop());
    }

    private IEnumerator ShowTop() {
        yield return null;
        scrollRect.normalizedPosition = Vector2.one;
    }

    private void AddMemoryCell(CalculatorMemory.MemoryCell memoryCell) {
        var cell = Instantiate(memoryCellViewPrefab);
        var themeableText = cell.GetComponentInChildren<ThemeableText>();
        // The cell's text gets this panel's theme applier, current theme and font size when the
        // cell is created.
        themeableText.themeApplier = themeApplier;
        themeableText.ApplyTheme(themeApplier.CurrentTheme);
        themeableText.ApplyFontSize(themeApplier.FontSize);
        cell.SetMemoryCell(memoryCell);
        cell.SetListener(this);
        cell.transform.SetParent(gridTransform, false);
        cells.Add(cell.gameObject);
    }

    public void OnMemoryCellViewRemoveButtonClicked(MemoryCellView memoryCellView) {
        calcMemory.Remove(memoryCellView.id);
        Destroy(memoryCellView.gameObject);
    }
}
