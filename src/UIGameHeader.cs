/*
 * ShowPanelCount writes the ring count as "X" followed by the number, so 3 shows "X3".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGameHeader : MonoBehaviour
{
    public Text UI_text_ringCount;
    public RectTransform UI_ringCount_Prefab;

    public RectTransform PanelCircleCount;

    private int numTemp;

    public void ShowPanelCount(int num)
    {
        UI_text_ringCount.text = "X" + num;
    }

	void Start () 
    {
	
	}

	void Update ()
    {
        
	}
}
