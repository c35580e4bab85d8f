/*
 * Holds a time-limited numeric bonus that quests set through the two PlayerParams keys named in
 * ParamNames. When the duration key is present, Update reads value and duration, fires a single
 * updated event if either changed, and deletes both keys. ExportValues writes them back only while
 * time remains. Once the game is bound, each date change subtracts the elapsed days while the
 * bonus is active.
 */
using FullSerializer;
using QuestPlayer;

[fsObject]
public class TemporaryBonus : Bonus {
    public int value;
    public int remainingDuration;
    public ParamNames paramNames;
    public string descriptionTemplateName;

    public TemporaryBonus() {}

    public TemporaryBonus(ParamNames paramNames, string descriptionTemplateName) {
        this.paramNames = paramNames;
        this.descriptionTemplateName = descriptionTemplateName;
    }

    public override void OnGameBinded() {
        game.DateChanged += OnDateChanged;
    }

    /// <summary>
    /// For example, 4 days remaining and a 6-day change leave -2, after which IsActive is false and
    /// no more days are subtracted.
    /// </summary>
    void OnDateChanged(int days) {
        if (IsActive()) {
            remainingDuration -= days;
            FireUpdatedEvent();
        }
    }

    public override string GetDescription() {
        return string.Format(
            StringExtensions.GetTranslation(descriptionTemplateName),
            value,
            remainingDuration,
            StringExtensions.GetPlural("day", remainingDuration)
        );
    }

    public override void Update(PlayerParams playerParams) {
        bool fireEvent = false;

        // Only the duration key triggers a read; a missing value key reads as 0.
        if (playerParams.HasKey(paramNames.durationParamName)) {
            int newValue = playerParams.GetInt(paramNames.valueParamName, 0);
            if (value != newValue) {
                value = newValue;
                fireEvent = true;
            }

            int newDuration = playerParams.GetInt(paramNames.durationParamName, 0);
            if (remainingDuration != newDuration) {
                remainingDuration = newDuration;
                fireEvent = true;
            }

            if (fireEvent) {
                FireUpdatedEvent();
            }
            playerParams.DeleteKey(paramNames.valueParamName);
            playerParams.DeleteKey(paramNames.durationParamName);
        }
    }

    public override void ExportValues(PlayerParams playerParams) {
        // An expired bonus exports neither key.
        if (IsActive()) {
            playerParams.SetInt(paramNames.valueParamName, value);
            playerParams.SetInt(paramNames.durationParamName, remainingDuration);
        }
    }

    /// <summary>
    /// Activity depends on time alone, so a zero value with days left still counts as active.
    /// </summary>
    public override bool IsActive() {
        return remainingDuration > 0;
    }

    [fsObject]
    public struct ParamNames {
        public string valueParamName;
        public string durationParamName;

        public ParamNames(string valueParamName, string durationParamName) {
            this.valueParamName = valueParamName;
            this.durationParamName = durationParamName;
        }
    }
}
