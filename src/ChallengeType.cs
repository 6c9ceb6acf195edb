/// <summary>
/// The parts of the pirate event.
/// </summary>
public enum ChallengeType
{
	Grind,
	Captain,
	Fight,
	Bet
}
