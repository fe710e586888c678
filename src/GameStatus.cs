/// <summary>
/// The level's states. LevelControl.Start steps its inspector value up by one, so the order counts.
/// </summary>
public enum GameStatus {
	defaultStatus, Playing, Pause, Resume, Restart, Failed, Clear
}
