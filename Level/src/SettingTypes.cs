/// <summary>
/// Thirteen setting names numbered 0 to 12 in declaration order, with sherwood as the default.
/// </summary>
public enum SettingTypes
{
    sherwood,
    westchester,
    caves,
    dream,
    eagna_peak,
    leincolnshire,
    snoland,
    snofjell,
    vitalisles,
    battlefield,
    hope_isles,
    suburb,
    nottingham
}
