/*
 * Runs the skin shop panel, which has seven slots. Each slot has three markers: m_useing for the
 * skin in use, m_slting for an unlocked slot that is not in use, and m_lockBg for a locked slot.
 * initInd hides every marker and progress text, then sets each slot from GameManager's user info.
 * Slot 1 is always open, slots 2 to 5 open through a flag in m_skinInfos or a m_missInd count, and
 * slots 6 and 7 open only through buyInd's rewarded ad. selectInd stores the choice, lets
 * MainMenuView.m_this.changeView apply it, and redraws the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopView : MonoBehaviour {
    /// <summary>
    /// m_text1 to m_text4 show the progress for slots 2 to 5, so each text's number is one below
    /// its slot's.
    /// </summary>
    public Text m_text1;
    public Text m_text2;
    public Text m_text3;
    public Text m_text4;
    /// <summary>
    /// Ad buttons for slots 6 and 7 in turn.
    /// </summary>
    public Transform m_adBtn1;
    public Transform m_adBtn2;

    public Transform m_useing1;
    public Transform m_useing2;
    public Transform m_useing3;
    public Transform m_useing4;
    public Transform m_useing5;
    public Transform m_useing6;
    public Transform m_useing7;

    public Transform m_slting1;
    public Transform m_slting2;
    public Transform m_slting3;
    public Transform m_slting4;
    public Transform m_slting5;
    public Transform m_slting6;
    public Transform m_slting7;

    public Transform m_lockBg1;
    public Transform m_lockBg2;
    public Transform m_lockBg3;
    public Transform m_lockBg4;
    public Transform m_lockBg5;
    public Transform m_lockBg6;
    public Transform m_lockBg7;
    // Use this for initialization
    void Start () {
        // Assigning with = replaces any handler already set on OnPageChange rather than adding to
        // it.
        ScrollViewListener.OnPageChange = ChangePage;
    }

    public void showView() {
        gameObject.SetActive(true);
        initInd();
    }

    public void clickBack() {
        gameObject.SetActive(false);
    }
	
	public void ChangePage(int page) {
        
    }
	// Update is called once per frame
	void Update () {
        // The back key closes the panel.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            clickBack();
        }
    }


    /// <summary>
    /// Every marker is hidden first so that each call redraws from scratch; selectInd relies on
    /// this to clear the old "in use" marker. Slot k reads m_skinInfos[k - 1] and compares
    /// m_skinInd with k - 1.
    /// </summary>
    public void initInd() {
        m_text1.gameObject.SetActive(false);
        m_text2.gameObject.SetActive(false);
        m_text3.gameObject.SetActive(false);
        m_text4.gameObject.SetActive(false);
        m_adBtn1.gameObject.SetActive(false);
        m_adBtn2.gameObject.SetActive(false);

        m_useing1.gameObject.SetActive(false);
        m_useing2.gameObject.SetActive(false);
        m_useing3.gameObject.SetActive(false);
        m_useing4.gameObject.SetActive(false);
        m_useing5.gameObject.SetActive(false);
        m_useing6.gameObject.SetActive(false);
        m_useing7.gameObject.SetActive(false);

        m_slting1.gameObject.SetActive(false);
        m_slting2.gameObject.SetActive(false);
        m_slting3.gameObject.SetActive(false);
        m_slting4.gameObject.SetActive(false);
        m_slting5.gameObject.SetActive(false);
        m_slting6.gameObject.SetActive(false);
        m_slting7.gameObject.SetActive(false);

        m_lockBg1.gameObject.SetActive(false);
        m_lockBg2.gameObject.SetActive(false);
        m_lockBg3.gameObject.SetActive(false);
        m_lockBg4.gameObject.SetActive(false);
        m_lockBg5.gameObject.SetActive(false);
        m_lockBg6.gameObject.SetActive(false);
        m_lockBg7.gameObject.SetActive(false);

        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 0) {
            m_useing1.gameObject.SetActive(true);
        } else {
            m_slting1.gameObject.SetActive(true);
        }
        // Slots 2 to 5 need m_missInd counts of 10, 20, 40 and 60. For example, with m_missInd =
        // 15 and both flags at 0, slot 2 shows as unlocked while slot 3 shows "(15/20)" over its
        // lock.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[1] == 0) {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd < 10) {
                m_text1.gameObject.SetActive(true);
                m_text1.text = "(" + Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd + "/10)";
                m_lockBg2.gameObject.SetActive(true);
            } else {
                // Once the count is reached, the slot is drawn as unlocked. This method only reads
                // m_skinInfos and does not set the flag.
                m_text1.gameObject.SetActive(false);
                m_lockBg2.gameObject.SetActive(false);
                if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 1) {
                    m_useing2.gameObject.SetActive(true);
                } else {
                    m_slting2.gameObject.SetActive(true);
                }
            }
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 1) {
                m_useing2.gameObject.SetActive(true);
            } else {
                m_slting2.gameObject.SetActive(true);
            }
        }
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[2] == 0) {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd < 20) {
                m_text2.gameObject.SetActive(true);
                m_text2.text = "(" + Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd + "/20)";
                m_lockBg3.gameObject.SetActive(true);
            } else {
                m_text2.gameObject.SetActive(false);
                m_lockBg3.gameObject.SetActive(false);
                if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 2) {
                    m_useing3.gameObject.SetActive(true);
                } else {
                    m_slting3.gameObject.SetActive(true);
                }
            }
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 2) {
                m_useing3.gameObject.SetActive(true);
            } else {
                m_slting3.gameObject.SetActive(true);
            }
        }
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[3] == 0) {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd < 40) {
                m_text3.gameObject.SetActive(true);
                m_text3.text = "(" + Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd + "/40)";
                m_lockBg4.gameObject.SetActive(true);
            } else {
                m_text3.gameObject.SetActive(false);
                m_lockBg4.gameObject.SetActive(false);
                if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 3) {
                    m_useing4.gameObject.SetActive(true);
                } else {
                    m_slting4.gameObject.SetActive(true);
                }
            }
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 3) {
                m_useing4.gameObject.SetActive(true);
            } else {
                m_slting4.gameObject.SetActive(true);
            }
        }
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[4] == 0) {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd < 60) {
                m_text4.gameObject.SetActive(true);
                m_text4.text = "(" + Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd + "/60)";
                m_lockBg5.gameObject.SetActive(true);
            } else {
                m_text4.gameObject.SetActive(false);
                m_lockBg5.gameObject.SetActive(false);
                if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 4) {
                    m_useing5.gameObject.SetActive(true);
                } else {
                    m_slting5.gameObject.SetActive(true);
                }
            }
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 4) {
                m_useing5.gameObject.SetActive(true);
            } else {
                m_slting5.gameObject.SetActive(true);
            }
        }
        // Slots 6 and 7 have no count path; while their flag is 0 they show the lock and an ad
        // button.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[5] == 0) {
            m_adBtn1.gameObject.SetActive(true);
            m_lockBg6.gameObject.SetActive(true);
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 5) {
                m_useing6.gameObject.SetActive(true);
            } else {
                m_slting6.gameObject.SetActive(true);
            }
        }
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[6] == 0) {
            m_adBtn2.gameObject.SetActive(true);
            m_lockBg7.gameObject.SetActive(true);
        } else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 6) {
                m_useing7.gameObject.SetActive(true);
            } else {
                m_slting7.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// The index is stored before changeView runs, because changeView reads m_skinInd. It is then
    /// redrawn so that exactly one slot shows as in use.
    /// </summary>
    public void selectInd(int ind) {
        Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd = ind;
        MainMenuView.m_this.changeView();
        initInd();
    }

    /// <summary>
    /// Requests rewarded placement "6". The first callback sets the skin flag, calls OnPause and
    /// updates the slot directly without calling initInd; the other two callbacks are empty.
    /// </summary>
    public void buyInd(int ind) {
        ControlsBase<AdControl>.Instance.ShowRwAd("6", delegate () {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "场景激励"+ind);
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[ind] = 1;
            Util.Singleton<GameManager>.Instance.OnPause();
            // Only 5 and 6 update the panel here; any other index still gets its flag set.
            if (ind == 5) {
                m_lockBg6.gameObject.SetActive(false);
                m_adBtn1.gameObject.SetActive(false);
                m_slting6.gameObject.SetActive(true);
            } else if (ind == 6) {
                m_lockBg7.gameObject.SetActive(false);
                m_adBtn2.gameObject.SetActive(false);
                m_slting7.gameObject.SetActive(true);
            }
        }, delegate () {
        }, delegate () {
        });
    }
}
