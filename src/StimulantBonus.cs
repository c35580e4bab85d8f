/*
 * Represents a stimulant as an inventory bonus that wears off on its own clock; its Update and
 * ExportValues do nothing with quest parameters. DaysPassed scales elapsed days by a rate and also
 * keeps the remaining time in whole days for the description. Once its time runs out, the bonus
 * removes itself from the inventory.
 */
using UnityEngine;
using FullSerializer;
using QuestPlayer;

[fsObject]
public class StimulantBonus : Bonus {
    public string descriptionTemplateName;
    public string stimulantNameTranslationPhrase;
    public string stimulantName;
    public int remainingDuration;
    public int remainingDurationInDays;

    public StimulantBonus() {}

    public StimulantBonus(string stimulantName, int duration) {
        this.stimulantName = stimulantName;
        this.remainingDuration = duration;
        this.remainingDurationInDays = duration;
        descriptionTemplateName = "stimulantRemaining";
        stimulantNameTranslationPhrase = stimulantName;
    }

    /// <summary>
    /// For example, 10 remaining and 3 days at rate 1.5 subtract ceil(4.5) = 5, leaving 5, shown as
    /// floor(5 / 1.5) = 3 days.
    /// </summary>
    public void DaysPassed(int days, float rate) {
        remainingDuration -= Mathf.CeilToInt(days * rate);
        remainingDurationInDays = Mathf.FloorToInt(remainingDuration / rate);

        // RemoveSelf resets remainingDuration to 0 through ClearState before removal. The updated
        // event still fires afterwards through the stored inventory.
        if (remainingDuration <= 0) {
            RemoveSelf();
        }
        FireUpdatedEvent();
    }

    public override string GetDescription() {
        return string.Format(
            StringExtensions.GetTranslation(descriptionTemplateName),
            StringExtensions.GetTranslation(stimulantNameTranslationPhrase),
            remainingDurationInDays,
            StringExtensions.GetPlural("day", remainingDurationInDays)
        );
    }

    public override void Update(PlayerParams playerParams) {}

    public override void ExportValues(PlayerParams playerParams) {}

    protected override void ClearState() {
        remainingDuration = 0;
    }

    public override bool IsActive() {
        return remainingDuration > 0;
    }
}
