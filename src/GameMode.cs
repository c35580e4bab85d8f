/// <summary>
/// Game mode choices; NotSet, being first, is the enum default.
/// </summary>
public enum GameMode
{
    NotSet,
    Normal,
    Tutorial
}
