/// <summary>
/// Предоставляет интерфейс для реакции на нажатия клавиши Escape
/// </summary>
public interface IEscapePressHandler {
    /// <summary>
    /// Реакция на нажатие клавиши Escape. Класс должен регистрироваться для вызова этого метода при нажатии.
    /// </summary>
    void HandleEscapePress();
}
