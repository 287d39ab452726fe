using UnityEngine;

/// <summary>
/// Win and fail panels of a level, and the interstitial between levels.
/// </summary>
public class UIMainGameMenu : MonoBehaviour
{
    public GameObject winPanel;
    public GameObject failPanel;

    public void ShowWinPanel()
    {
        winPanel.SetActive(true);
    }

    public void ShowFailPanel()
    {
        failPanel.SetActive(true);
    }

    public void HideFailPanel()
    {
        failPanel.SetActive(false);
    }

    public void showAds()
    {
        if (!DataManager.ISRemoveAds())
        {
            Singleton<AdmobAds>.Instance.ShowInterstitial();
        }
    }
}
