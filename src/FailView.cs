using UnityEngine;

/// <summary>
/// Fail popup: revive with a rewarded ad, or give up to the menu.
/// </summary>
public class FailView : MonoBehaviour
{
    public void showView()
    {
        gameObject.SetActive(true);
    }

    //复活
    public void clickRevive()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("3", () =>
        {
            MainMenuView.m_this.m_MainGameView.saveGame();
        }, () =>
        {
        }, () =>
        {
        });
    }

    //放弃
    public void clickGiveUp()
    {
        MainMenuView.m_this.m_MainGameView.clickBackNoAd();
    }
}
