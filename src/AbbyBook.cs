/// <summary>
/// The ability book page: the same list of every ability with its level as AbillityPanel.
/// </summary>
public class AbbyBook : AbillityPanel
{
}
