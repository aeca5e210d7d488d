namespace MP
{
	public static class EUtils
	{
		/// <summary>
		/// A modulo that wraps negatives into 0..modulus-1, so -1 mod 3 gives 2.
		/// </summary>
		public static int ModNegative(int value, int modulus)
		{
			return (value % modulus + modulus) % modulus;
		}
	}
}
