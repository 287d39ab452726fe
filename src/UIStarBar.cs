using UnityEngine;
using UnityEngine.UI;

public class UIStarBar : MonoBehaviour
{
    public Image[] stars;

    /// <summary>
    /// The first n stars white, the rest black.
    /// </summary>
    public void ShowStar(int n)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].color = i < n ? Color.white : Color.black;
        }
    }
}
