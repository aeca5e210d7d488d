/*
 * Declares a weapon type that adds nothing to its base weapon.
 */
namespace MP
{
	public class MPThrowWeapon : MPBaseWeapon
	{
	}
}
