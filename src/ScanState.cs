/// <summary>
/// NotScanned is the first member, so a default value means not yet scanned.
/// </summary>
public enum ScanState
{
    /// <summary>
    /// система еще не сканировалась, детали неизвестны
    /// </summary>
    NotScanned,
    /// <summary>
    /// звездная система сканирована, информация отображается
    /// </summary>
    Scanned,
    /// <summary>
    /// отключить сканирование
    /// </summary>
    ScanDisabled
}
