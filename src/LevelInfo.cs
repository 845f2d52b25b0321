/// <summary>
/// The current level's parameters, set by the level-select menu before the level scene loads.
/// </summary>
public static class LevelInfo
{
	// Values of GameManager.EnviormentType and GameManager.MissionType.
	public static int envType;
	public static int levelType;

	// One-based.
	public static int currentlevel = 1;

	// Seconds on the countdown.
	public static int levelTime;

	// The mission targets; only the one that levelType names is read.
	public static int distanceToTravel;
	public static int driftCount;
	public static int airTime;
	public static int speedTime;
	public static int distriction;
}
