/// <summary>
/// Internal two-way tag: Spent, the zero default, or Recieved.
/// </summary>
internal enum MoneyAction {
    Spent,
    Recieved
}
