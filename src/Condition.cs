/// <summary>
/// Five internal condition states, numbered implicitly from InArray at 0 to Value at 4.
/// </summary>
internal enum Condition
{
  InArray,
  InObject,
  NotAProperty,
  Property,
  Value
}
