/*
 * Shows the panel and writes the given guide text into its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
    public Text guideText;

    public void SetGuide(string guide)
    {
        gameObject.SetActive(true);
        guideText.text = guide;
    }
}
