namespace MP
{
	/// <summary>
	/// A match's settings, set on the referee in the inspector.
	/// </summary>
	[System.Serializable]
	public class GameConfig
	{
	}
}
