/*
 * Base for loading scenes: OnApplicationPause sends going to the background to OnPause and coming
 * back to OnResume.
 */
using UnityEngine;

public abstract class BaseLoadingScene : MonoBehaviour
{
    protected abstract void OnPause();
    protected abstract void OnPressEscape();
    protected abstract void OnResume();

    protected void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OnPause();
        }
        else
        {
            OnResume();
        }
    }
}
