namespace MP.Referee
{
	/// <summary>
	/// The referee of the Goat mode; its match state is synced as GameData.
	/// </summary>
	public class GoatGameReferee : BaseReferee
	{
		public struct GameData
		{
			public float redTimer;
			public float bluTimer;
			public float elapsed;
		}
	}
}
