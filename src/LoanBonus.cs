/*
 * Tracks a loan as an inventory bonus whose stored value is the initial debt, while the amount
 * owed grows by one percent per DaysToIncreasePenaltyByOnePercent days overdue. When the duration
 * key is present, Update reads value, duration and percent from PlayerParams, converts the quest's
 * full debt back to an initial debt, and deletes all three keys. ExportValues writes the full
 * debt, duration, percent and penalty back. While the loan is active, date changes count
 * remainingDuration down past zero, which is how overdue time is measured.
 */
using FullSerializer;
using UnityEngine;
using QuestPlayer;

[fsObject]
public class LoanBonus : Bonus {
    public const int DaysToIncreasePenaltyByOnePercent = 15;

    public int value;
    public int remainingDuration;
    public int percent;
    public LoanParamNames paramNames;
    public string descriptionTemplateName;

    public LoanBonus() {}

    public LoanBonus(LoanParamNames paramNames, string descriptionTemplateName) {
        this.paramNames = paramNames;
        this.descriptionTemplateName = descriptionTemplateName;
    }

    public override void OnGameBinded() {
        game.DateChanged += OnDateChanged;
    }

    void OnDateChanged(int days) {
        if (IsActive()) {
            remainingDuration -= days;
            FireUpdatedEvent();
        }
    }

    /// <summary>
    /// Returns 0 while days remain; otherwise 1 plus the number of whole 15-day blocks overdue. For
    /// example, remainingDuration 0 gives 1, -14 gives 1, -15 gives 2 and -31 gives 3.
    /// </summary>
    public int GetLoanPenaltyPercent() {
        if (!IsActive()) {
            return 0;
        }
        return remainingDuration > 0 ? 0 : -remainingDuration / DaysToIncreasePenaltyByOnePercent + 1;
    }

    public int GetInitialDebt() {
        return value;
    }

    public int GetFullDebt() {
        // For example, an initial debt of 1000 with penalty 2 gives round(1000 × 1.02) = 1020.
        return Mathf.RoundToInt(GetInitialDebt() * (1 + GetLoanPenaltyPercent() / 100.0f));
    }

    public override string GetDescription() {
        int fullDebt = GetFullDebt();
        // The overdue branch also covers exactly zero days left, where the penalty is already 1
        // percent.
        if (remainingDuration > 0) {
            return string.Format(
                StringExtensions.GetTranslation("loanNormal"),
                fullDebt,
                remainingDuration,
                StringExtensions.GetPlural("day", remainingDuration)
            );
        } else {
            // The last format argument is the penalty amount added on top of the initial debt.
            int initialDebt = GetInitialDebt();
            return string.Format(
                StringExtensions.GetTranslation("loanOverdue"),
                fullDebt,
                initialDebt,
                fullDebt - initialDebt
            );
        }
    }

    public override void Update(PlayerParams playerParams) {
        bool fireEvent = false;

        if (playerParams.HasKey(paramNames.durationParamName)) {
            int newValue = playerParams.GetInt(paramNames.valueParamName, 0);
            // The quest's value is compared with the full debt, and a different amount is divided
            // back by the current penalty factor. For example, reading 1020 with a 2 percent
            // penalty stores 1000. The penalty still uses the old remainingDuration, because the
            // duration is updated below.
            if (GetFullDebt() != newValue) {
                value = Mathf.RoundToInt(newValue / (1 + GetLoanPenaltyPercent() / 100.0f));
                fireEvent = true;
            }

            int newDuration = playerParams.GetInt(paramNames.durationParamName, 0);
            if (remainingDuration != newDuration) {
                remainingDuration = newDuration;
                fireEvent = true;
            }

            int newPercent = playerParams.GetInt(paramNames.percentParamName, 0);
            if (percent != newPercent) {
                percent = newPercent;
                fireEvent = true;
            }

            if (fireEvent) {
                FireUpdatedEvent();
            }
            // All three keys are deleted, so a later Update without fresh quest data leaves the
            // loan as it is.
            playerParams.DeleteKey(paramNames.valueParamName);
            playerParams.DeleteKey(paramNames.durationParamName);
            playerParams.DeleteKey(paramNames.percentParamName);
        }
    }

    public override void ExportValues(PlayerParams playerParams) {
        if (IsActive()) {
            // Exports the full debt rather than the initial debt, matching the conversion Update
            // performs on the way back in.
            playerParams.SetInt(paramNames.valueParamName, GetFullDebt());
            playerParams.SetInt(paramNames.durationParamName, remainingDuration);
            playerParams.SetInt(paramNames.percentParamName, percent);
            playerParams.LoanPenalty = GetLoanPenaltyPercent();
        } else {
            playerParams.SetInt(paramNames.valueParamName, 0);
            playerParams.SetInt(paramNames.durationParamName, 0);
            playerParams.SetInt(paramNames.percentParamName, 0);
            playerParams.LoanPenalty = 0;
        }
    }

    /// <summary>
    /// Activity depends only on value, so an overdue loan stays active and keeps counting days.
    /// </summary>
    public override bool IsActive() {
        return value > 0;
    }

    /// <summary>
    /// After this, IsActive is false and ExportValues writes zeros and no penalty.
    /// </summary>
    public void Clear() {
        value = 0;
        percent = 0;
        remainingDuration = 0;

        FireUpdatedEvent();
    }

    [fsObject]
    public struct LoanParamNames {
        public string valueParamName;
        public string durationParamName;
        public string percentParamName;

        public LoanParamNames(string valueParamName, string durationParamName, string percentParamName) {
            this.valueParamName = valueParamName;
            this.durationParamName = durationParamName;
            this.percentParamName = percentParamName;
        }
    }
}
