/*
 * Immutable result of a named space event: its name and whether it succeeded.
 */
using FullSerializer;

[fsObject]
public class SpaceEventResult {
    public readonly string name;
    public readonly bool success;
    public SpaceEventResult(string name, bool success) {
        this.name = name;
        this.success = success;
    }
}
