/*
 * Base for inventory bonuses: each subclass supplies a description, reading from and writing to
 * PlayerParams, and an activity test. BindGame stores the game and then calls OnGameBinded, where
 * subclasses subscribe to game events. BindInventory must run before RemoveSelf or
 * FireUpdatedEvent, because both go through inventory.
 */
using UnityEngine;
using FullSerializer;

[fsObject]
public abstract class Bonus {
    protected Game game;
    public Inventory inventory;

    public abstract string GetDescription();
    public abstract void Update(PlayerParams playerParams);
    public abstract void ExportValues(PlayerParams playerParams);
    public abstract bool IsActive();

    public void BindGame(Game game) {
        this.game = game;
        OnGameBinded();
    }

    public void BindInventory(Inventory inventory) {
        this.inventory = inventory;
    }

    public virtual void OnGameBinded() {}

    /// <summary>
    /// ClearState runs before removal, so the subclass resets its own state first.
    /// </summary>
    public void RemoveSelf() {
        ClearState();
        inventory.Remove(this);
    }

    protected virtual void ClearState() {}

    public void FireUpdatedEvent() {
        inventory.FireBonusUpdatedEvent(this);
    }
}
