/// <summary>
/// Popup tags with fixed values: the new weapon popup is 0 and exit is 1.
/// </summary>
public enum enum_popup_tags
{
    popup_NewWeaponeGet = 0,
    popup_Exit = 1,
}
