/*
 * Base for bonuses with a use count: subclasses describe the count and define Use, while
 * DecreaseCount subtracts one with no check against zero.
 */
using FullSerializer;

public abstract class UsableBonus : Bonus {
    public int count;

    protected UsableBonus() {}

    protected UsableBonus(int count) {
        this.count = count;
    }

    public int GetCount() {
        return count;
    }

    public abstract string GetCountString();
    public abstract void Use();

    public void DecreaseCount() {
        count--;
    }
}
