/// <summary>
/// The castle event's state type; DamselManager parses it by name from settings.xml.
/// </summary>
public enum DamselStateType
{
	None,
	Waiting,
	Active,
	Finished
}
