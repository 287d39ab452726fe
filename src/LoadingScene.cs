/*
 * Starts an asynchronous load of the main scene on Start and ignores pause, escape and resume.
 */
using UnityEngine;

/// <summary>
/// Loading scene.
/// </summary>
public class LoadingScene : BaseLoadingScene
{
	void Start ()
	{
		Context.LoadLevelAsyn ("main", true);
	}
	
	override protected void OnPause ()
	{
	}
	
	override protected void OnPressEscape ()
	{
	}
	
	override protected void OnResume ()
	{
	}
}
