/*
 * Stores progress in PlayerPrefs: the highest unlocked level, plus a star count and a score under
 * per-level keys. GetTotalScore adds up levels 1 to 20.
 */
using UnityEngine;

public class GameData : SingletonClass<GameData> {
	public int currentLevel;

	//currentUnlockLevel
	private int _currentUnlockLevel = PlayerPrefs.GetInt("Level", 1);
	public int CurrentUnlockLevel
	{
		get { return _currentUnlockLevel; }
		set 
		{ 
			_currentUnlockLevel = value;
			PlayerPrefs.SetInt("Level", value);
		}
	}
	public void UpdateLevelUnlock(int i){
		// Unlock progress only moves upward; a lower or equal value is ignored.
		if(i>_currentUnlockLevel){
			CurrentUnlockLevel = i;
		}
	}
	public int GetLevelStar(int levelIndex){
		return PlayerPrefs.GetInt ("LevelStar"+levelIndex, 0);
	}
	public void SetLevelStar(int levelIndex, int star)
	{
		PlayerPrefs.SetInt ("LevelStar"+levelIndex, star);
	}

	public int GetLevelScore(int levelIndex){
		return PlayerPrefs.GetInt ("LevelScore"+levelIndex, 0);
	}
	public void SetLevelScore(int levelIndex, int score)
	{
		PlayerPrefs.SetInt ("LevelScore"+levelIndex, score);
	}

	public int GetTotalScore()
	{
		int tempScore = 0;
		// The range 1 to 20 is inclusive; levels with no saved score count as 0.
		for (int i = 1; i <= 20; i++)
		{
			tempScore += GetLevelScore(i);
		}
		return tempScore;
	}

}
