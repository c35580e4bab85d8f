/// <summary>
/// Colour themes for display; White is zero and the default.
/// </summary>
public enum ThemeStyle
{
    White,
    Green,
    Dark,
    Yellow
}
