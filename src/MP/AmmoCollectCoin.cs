namespace MP
{
	/// <summary>
	/// A coin that gives the car's deployed weapon amount ammo.
	/// </summary>
	public class AmmoCollectCoin : Coin
	{
		public int amount;
	}
}
