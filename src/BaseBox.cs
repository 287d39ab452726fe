using UnityEngine;

/// <summary>
/// A dialog box panel.
/// </summary>
public class BaseBox : MonoBehaviour
{
    public void OnClickCloseButton()
    {
        gameObject.SetActive(false);
    }
}
