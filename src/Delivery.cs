/*
 * Tracks a delivery task as an inventory bonus whose state moves between its fields and quest
 * PlayerParams. Update reads what a quest sets under paramName, rewardParamName and a fixed
 * delivery-time key, then deletes paramName so the same data is not read twice. ExportValues
 * writes the current state back, or the base reward and duration when no delivery is active. Once
 * the game is bound, date changes count remainingDuration down, and the internal Update records
 * the destination, the origin and the base terms.
 */
using FullSerializer;
using QuestPlayer;

[fsObject]
public class Delivery : Bonus {
    public int reward;
    public int remainingDuration;
    public int value;

    public int baseDuration;
    public int baseReward;

    public string paramName;
    public string rewardParamName;
    public string descriptionTemplateName;

    public StarSystem destinationStarSystem;
    public StarSystem originStarSystem;

    public Delivery() {}

    public Delivery(string paramName, string rewardParamName, string descriptionTemplateName) {
        this.paramName = paramName;
        this.rewardParamName = rewardParamName;
        this.descriptionTemplateName = descriptionTemplateName;
    }

    public override void OnGameBinded() {
        game.DateChanged += OnDateChanged;
    }

    /// <summary>
    /// Subtracts elapsed days only while active. For example, 3 days left and a 5-day change leaves
    /// -2, after which IsActive is false and counting stops.
    /// </summary>
    void OnDateChanged(int days) {
        if (IsActive()) {
            remainingDuration -= days;
            FireUpdatedEvent();
        }
    }

    public override string GetDescription() {
        string destinationString = string.Format(
            StringExtensions.GetTranslation("deliveryDestinationFormat"),
            StringExtensions.GetTranslation(destinationStarSystem.name),
            StringExtensions.GetTranslation(destinationStarSystem.sector.name.ToString())
        );
        return string.Format(
            StringExtensions.GetTranslation(descriptionTemplateName),
            destinationString,
            remainingDuration,
            StringExtensions.GetPlural("day", remainingDuration),
            reward
        );
    }

    public override void Update(PlayerParams playerParams) {
        bool fireEvent = false;

        // The presence of paramName is the trigger. Reward and duration are overwritten every
        // time, but only a change in value fires the event.
        if (playerParams.HasKey(paramName)) {
            reward = playerParams.GetInt(rewardParamName, 0);
            remainingDuration = playerParams.GetInt("ext_DeliveryTime", 0);
            int newValue = playerParams.GetInt(paramName, 0);
            if (value != newValue) {
                value = newValue;
                fireEvent = true;
            }

            if (fireEvent) {
                FireUpdatedEvent();
            }
            // Only paramName is removed; the reward and delivery-time keys stay in playerParams.
            playerParams.DeleteKey(paramName);
        }
    }

    public override void ExportValues(PlayerParams playerParams) {
        if (IsActive()) {
            playerParams.SetInt(paramName, value);
            playerParams.SetInt(rewardParamName, reward);
        } else {
            // With no active delivery, the base terms set by the internal Update are offered to
            // the quest instead.
            playerParams.SetInt(paramName, 0);
            playerParams.SetInt("ext_BaseDeliveryPayment", baseReward);
            playerParams.SetInt("ext_BaseDeliveryTime", baseDuration);
        }
    }

    /// <summary>
    /// Needs both a nonzero value and time left.
    /// </summary>
    public override bool IsActive() {
        return value != 0 && remainingDuration > 0;
    }

    /// <summary>
    /// Sets only the offer terms and the origin, taken from the player's current system at call
    /// time. value and remainingDuration stay unchanged until Update reads the quest parameters.
    /// </summary>
    internal void Update(StarSystem deliveryDestinationStarSystem, StarSystem starSystem, int duration, int reward) {
        destinationStarSystem = deliveryDestinationStarSystem;
        originStarSystem = game.GetPlayerStarSystem();
        baseDuration = duration;
        baseReward = reward;

        FireUpdatedEvent();
    }
}
