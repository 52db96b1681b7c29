/// <summary>
/// Campaign aliases Default, so both equal zero and Coop_Splitscreen is one.
/// </summary>
public enum GameMode {
	Default,
	Campaign = Default,
	Coop_Splitscreen,
	PvP_Splitscreen,
	CustomMission,
	Freeflight,
	Endless
}
