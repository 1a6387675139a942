/// <summary>
/// The enum EnumExtensions.ToInt casts; no value of it is named anywhere.
/// </summary>
internal enum ov
{
}
