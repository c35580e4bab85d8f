/// <summary>
/// Предоставляет интерфейс для полного изменения поведения игры в зависимости от конкретного режима игры
/// </summary>
public interface IGameMode {
    /// <summary>
    /// Проверяет можно ли выполнить заправку корабля в текущем режиме игры
    /// </summary>
    bool CanRefuel();
    /// <summary>
    /// Выполняет действия в соответствии с конкретной звёздной базой
    /// </summary>
    void DockSpaceBase(SpaceBase spaceBase);
    /// <summary>
    /// Проверяет можно ли выполнить переход в указанную звездную систему
    /// </summary>
    bool CanSetJumpTarget(StarSystem starSystem);
    /// <summary>
    /// Проверяет можно ли отобразить информацию о указанной звездной системе
    /// </summary>
    bool CanShowSystemInfo(StarSystem starSystem);
    /// <summary>
    /// Выполняет действия после перехода корабля в новую звездную систему
    /// </summary>
    void AfterJump();
    /// <summary>
    /// Возвращает звездную систему, в которой находится корабль игрока
    /// </summary>
    StarSystem GetPlayerStarSystem();
    /// <summary>
    /// Проверяет нужно ли выдавать награду за выполнение квеста
    /// </summary>
    bool ShouldGiveQuestReward();
}
