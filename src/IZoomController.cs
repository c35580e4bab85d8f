using System;
using UnityEngine;

/// <summary>
/// Предоставляет интерфейс для контроллера масштабирования
/// </summary>
public interface IZoomController {
    /// <summary>
    /// Получение текущего масштабирования
    /// </summary>
    float GetZoom();

    /// <summary>
    /// Изменение масштабирования
    /// </summary>
    void Zoom(Vector2 center, float value, bool immediate = false);

    /// <summary>
    /// Событие изменения масштабирования
    /// </summary>
    event Action ZoomChanged;
}
