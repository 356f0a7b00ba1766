/// <summary>
/// Indexes MgrResource's folder list: AudioRoot is Audio/ and TrainRoot is Train/.
/// </summary>
public enum ResourceRoot {
	AudioRoot = 0,
	TrainRoot = 1,
}
