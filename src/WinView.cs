/*
 * Win panel shown after a mission. showEf animates it in, shows the high score, picks one of two
 * reward items and unlocks skins at missions 10, 20 and 40; the buttons unlock after one second.
 * clickNext may show an interstitial before moving to the next mission, while clickReward grants
 * the chosen item only from the rewarded ad's first callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class WinView : MonoBehaviour
{
    public Button m_rw1Btn;
    public Button m_rw2Btn;
    public Transform m_obj;
    public Text m_txt;
    public Image m_rwIcon;
    private int m_ind = 0;
    private int m_adInd = 0;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void showEf()
    {
        m_rw1Btn.interactable = false;
        m_rw2Btn.interactable = false;
        WinDoScale();
        AudioManager.PlayEffectAudio("win", false, false);
        int missInd = Singleton<GameManager>.Instance.m_UserInfo.m_missInd;
        m_txt.text = "Highest Score: " + Singleton<GameManager>.Instance.m_UserInfo.m_hightSrc;
        Invoke("showBtn", 1f);
        // A value below 0.5 gives 0 and the boom_ball icon; any other value shows Color_ball.
        // clickReward grants this same index.
        m_ind = (int)(Random.value * 2f);
        if (m_ind == 0)
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/boom_ball");
        }
        else
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/Color_ball");
        }
        // Mission 10 also equips skin 1 and refreshes the menu to show it.
        if (missInd == 10)
        {
            Singleton<GameManager>.Instance.m_UserInfo.m_skinInd = 1;
            Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[1] = 1;
            MainMenuView.m_this.changeView();
            MainMenuView.m_this.unlockView(1);
            return;
        }
        else if (missInd == 20)
        {
            Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[2] = 1;
            return;
        }
        else if (missInd == 40)
        {
            Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[3] = 1;
            return;
        }
    }

    void showBtn()
    {
        m_rw1Btn.interactable = true;
        m_rw2Btn.interactable = true;
    }

    public void WinDoScale()
    {
        m_obj.localScale = new Vector3(0.01f,0.01f,0.01f);
        m_obj.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }


    void showAd()
    {
        // The counter starts at 0, so the pattern runs skip, show, show: calls 2, 3, 5 and 6 show
        // an ad.
        if ((m_adInd % 3 == 2) || (m_adInd % 3 == 1))
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "胜利插屏");
            ControlsBase<AdControl>.Instance.ShowIntAd("4", () =>
            {
            }, () =>
            {
            });
        }
        m_adInd++;
    }

    void showEnd()
    {
        MainMenuView.m_this.nextMiss();
        MainMenuView.m_this.m_LoadingView.showView();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void clickNext()
    {
        showAd();
        gameObject.SetActive(false);
        Invoke("showEnd", 0.1f);
    }

    public void clickReward()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("1", () =>
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "胜利奖励");
            // Grants one unit of the item picked in showEf.
            Singleton<GameManager>.Instance.AddTools(m_ind, 1);
            gameObject.SetActive(false);
            Invoke("showEnd", 0.1f);
        }, () =>
        {
        }, () =>
        {
        });
    }
}
