/// <summary>
/// Предоставляет данные для всплывающей подсказки
/// </summary>
public interface IHintDataProvider {
    /// <summary>
    /// Обработка закрытия всплывающей подсказки
    /// </summary>
    void OnHintClosed();

    /// <summary>
    /// Возвращает имя тьюториал-базы
    /// </summary>
    string GetTutorialBaseName();
    /// <summary>
    /// Возвращает имя целевой тьюториал-звездной системы
    /// </summary>
    string GetTutorialDestinationSystemName();
    /// <summary>
    /// Gives the sector name for the tutorial, alongside the base and destination system names
    /// above.
    /// </summary>
    string GetTutorialSectorName();
}
