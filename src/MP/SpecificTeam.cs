using UnityEngine;

namespace MP
{
	/// <summary>
	/// Each team's name and physics layers, as named in ProjectSettings/TagManager.asset.
	/// </summary>
	public static class SpecificTeam
	{
		public static string NameOf(Team team)
		{
			return team.ToString();
		}

		public static int LayerForTeam(Team team)
		{
			return LayerMask.NameToLayer(NameOf(team) + "Team");
		}

		public static int FriendOfTeamLayer(Team team)
		{
			return LayerMask.NameToLayer(NameOf(team) + "Friend");
		}

		public static int InvisToOtherLayer(Team team)
		{
			return LayerMask.NameToLayer(NameOf(team) + "InvisToOther");
		}
	}
}
