/*
 * A usable teleport bonus whose count mirrors PlayerParams.TeleportCharge. Update copies the
 * charge only when a quest has set the ext_Teleport key, then deletes that key. ExportValues
 * writes the count back only while charges remain, and Use switches the game into teleport mode.
 */
using FullSerializer;
using QuestPlayer;

[fsObject]
public class TeleportBonus : UsableBonus {
    public TeleportBonus() {}

    public TeleportBonus(int count) : base(count) {}

    public override void Update(PlayerParams playerParams) {
        if (playerParams.HasKey("ext_Teleport")) {
            if (count != playerParams.TeleportCharge) {
                count = playerParams.TeleportCharge;
                FireUpdatedEvent();
            }
            playerParams.DeleteKey("ext_Teleport");
        }
    }

    public override void ExportValues(PlayerParams playerParams) {
        if (IsActive()) {
            // With zero charges nothing is written, so TeleportCharge keeps whatever value it
            // already had.
            playerParams.TeleportCharge = count;
        }
    }

    public override bool IsActive() { return count > 0; }

    public override string GetDescription() {
        return StringExtensions.GetTranslation("teleportDescription");
    }

    public override string GetCountString() {
        return string.Format(
            StringExtensions.GetTranslation("teleportUsesLeft"),
            count
        );
    }

    /// <summary>
    /// Leaves count unchanged; decrementing is done separately through DecreaseCount.
    /// </summary>
    public override void Use() {
        game.SetTeleportMode(true);
    }
}
