/// <summary>
/// State of the pirate event.
/// </summary>
public enum PirateState
{
	None,
	Waiting,
	Active,
	Finished
}
