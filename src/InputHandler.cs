/*
 * Turns mouse button 0 into character actions. Pressing, holding and releasing call
 * MainActionStart, MainActionOngoing and MainActionEnd on GameController's Character. Each call
 * happens only while gameStarted is true and the pointer is not over a UI element. Instance is set
 * in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputHandler : MonoBehaviour
{

    protected static InputHandler _instance;
    public static InputHandler Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        HandleInput();
    }

    protected virtual void HandleInput()
    {
        // The checks are independent, so on the press frame both the start and the ongoing calls
        // happen.
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            MainActionButtonDown();
        }
        if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            MainActionButtonPressed();
        }
        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            MainActionButtonUp();
        }
    }

    private void MainActionButtonPressed()
    {
        if (GameController.Instance.gameStarted)
        {
            GameController.Instance.Character.MainActionOngoing();
        }
    }

    private void MainActionButtonUp()
    {
        if (GameController.Instance.gameStarted)
        {
            GameController.Instance.Character.MainActionEnd();
        }
    }

    private void MainActionButtonDown()
    {
        if (GameController.Instance.gameStarted)
        {
            GameController.Instance.Character.MainActionStart();
        }
    }
}
