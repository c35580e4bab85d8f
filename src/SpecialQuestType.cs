/// <summary>
/// Add new members at the end so that stored special quest keys keep their values.
/// </summary>
public enum SpecialQuestType
{
    PrefinalQuestFirstTry,
    PrefinalQuestSubsequentTry,
    TutorialBaseQuest,
    /// <summary>
    /// Тип специальной развязки-ключа, ведущий к квесту для обучения
    /// </summary>
    TutorialEventQuest,
    /// <summary>
    /// Тип специальной развязки-ключа, ведущий к квесту внезапного ареста корабля
    /// </summary>
    UnexpectedArrestQuest,
    /// <summary>
    /// Тип специальной развязки-ключа, ведущий к квесту компенсации
    /// </summary>
    CompensationQuest,
    /// <summary>
    /// These follow the compensation quest and carry no description.
    /// </summary>
    CompensationJailbreakQuest,
    DebtPenaltyQuest,
    CollectorsQuest,
    DeliveryQuest,
}
