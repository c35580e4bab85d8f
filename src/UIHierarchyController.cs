/*
 * Keeps registered Escape handlers in push order. On an Escape key press, it calls only the most
 * recently pushed handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHierarchyController: MonoBehaviour {

    private readonly List<IEscapePressHandler> stack = new List<IEscapePressHandler>();

    public void Push(IEscapePressHandler escapePressHandler) {
        stack.Add(escapePressHandler);
    }

    public void Pop(IEscapePressHandler escapePressHandler) {
        // Removes the first matching entry wherever it sits, so handlers can close out of order.
        stack.Remove(escapePressHandler);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && stack.Count > 0) {
            stack[stack.Count - 1].HandleEscapePress();
        }
    }
    
}
