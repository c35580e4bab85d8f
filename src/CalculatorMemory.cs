using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The calculator's saved lines for the quest being played, kept per quest name in Prefs.
/// </summary>
public class CalculatorMemory : MonoBehaviour {
    public class MemoryCell {
        public int id;
        public string str;

        public MemoryCell(int id, string str) {
            this.id = id;
            this.str = str;
        }
    }

    public event Action<MemoryCell> MemoryCellAdded;

    private readonly List<MemoryCell> cells = new List<MemoryCell>();
    private string questName;
    private int lastIndex;

    /// <summary>
    /// Loads the cells stored for this quest in place of the ones held.
    /// </summary>
    public void SetQuestName(string questName) {
        this.questName = questName;
        cells.Clear();
        Prefs.GetCalculatorMemoryData(questName, out lastIndex, cells);
    }

    public void Add(string str) {
        var cell = new MemoryCell(++lastIndex, str);
        cells.Add(cell);
        Prefs.SetCalculatorMemoryData(questName, lastIndex, cells);
        if (MemoryCellAdded != null)
            MemoryCellAdded(cell);
    }

    public void Remove(int id) {
        cells.RemoveAll(cell => cell.id == id);
        Prefs.SetCalculatorMemoryData(questName, lastIndex, cells);
    }

    public List<MemoryCell> GetMemoryCells() {
        return cells;
    }
}
