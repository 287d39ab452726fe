using UnityEngine;

/// <summary>
/// Start leads to OnStart, whose base starts the game; the app going to the background pauses.
/// </summary>
public abstract class BaseGameScene : MonoBehaviour
{
    protected abstract void OnPause();
    protected abstract void OnPressEscape();
    protected abstract void OnResume();

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
        StartGame();
    }

    protected virtual void StartGame()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void OnEndGame(bool isWin)
    {
    }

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
