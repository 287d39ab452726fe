using UnityEngine;
// Game config parameter
public class GameConfig {
	/// <summary>
	/// Tag strings compared against collider tags; they must match the project's tag names exactly.
	/// </summary>
	public class TagManager
	{
		public static string Player = "Player";
	}
}
