/*
 * Runs one level of the ball-shooting view. It builds a trap group, loads and fires balls, moves
 * and spins the camera, and tracks progress toward up to five per-color goals to decide between
 * win and fail. initGameView resets the scene and setFloors sets the trap count and goal targets.
 * startGameView plays the intro camera climb and enables shooting only when it finishes. Each shot
 * detaches the loaded ball, pushes it with a force taken from the tap position and loads the next
 * one through addBall, while breakTrap and breakFloor move progress forward and endGameView shows
 * the result. Tool buttons fall back to rewarded ads whenever the Android side reports an ad
 * ready.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
public class MainGameView : MonoBehaviour
{
    public Transform m_Plant;
    public Transform m_ballBg;//小球背景
    public Transform m_ballRunBg;//小球运行层
    public Transform m_trapBg;//管道背景
    public Transform m_cameraBg;//相机背景
    public Transform m_effBg;//效果背景
    public FailView m_FailView;
    public WinView m_WinView;
    /// <summary>
    /// Set once a win or fail result is taken. endGameView and breakTrap return early while it is
    /// set, and saveGame clears it so play can continue.
    /// </summary>
    public bool m_isEnd;

    /// <summary>
    /// Ball currently waiting in m_ballBg, which clickShot fires. The tool buttons change this
    /// ball's BallView, so they rely on addBall having run.
    /// </summary>
    private GameObject m_ballNow;
    private GameObject m_ballRd;

    public Camera m_Camera;
    public Slider m_Slider;
    public Image m_SliderBg;
    public Image m_SliderFg;
    public Image m_SliderTc;
    public Text m_SliderTxt;
    public Image m_lastLvImg;
    public Image m_nowLvImg;
    public Image m_nextLvImg;
    public Image m_rEndImg;
    public Text m_rEndTImeTxt;
    public Transform m_timeBg;
    public Image m_timeSp;
    /// <summary>
    /// Turns true only in the callback at the end of startGameView's intro sequence. Until then
    /// clickShot, clickBack, clickBackNoAd and dragging do nothing.
    /// </summary>
    private bool m_isStartGame;
    public Text m_lastLvTxt;
    public Text m_nowLvTxt;
    public Text m_nextLvTxt;
    public Text m_ballNumTxt;

    /// <summary>
    /// m_isConShoot is the five-second color mode started by clickColorTool. While it is set,
    /// addBall keeps the ball count and gives each new ball the color skin. In this class,
    /// m_isBumpShoot is set by the bomb tool and cleared only by initGameView.
    /// </summary>
    public bool m_isConShoot;
    public bool m_isBumpShoot;
    /// <summary>
    /// One flag per floor, true while that floor is intact. m_floorFuls counts the true entries,
    /// and m_floorMaxs keeps the starting count.
    /// </summary>
    private List<bool> m_floorTps = new List<bool>();
    /// <summary>
    /// Floors the camera still has to descend. downCamera lowers the camera one step per call while
    /// this stays at or above zero.
    /// </summary>
    private int m_floors;
    private int m_floorMaxs;
    private int m_floorFuls;





    public Button m_btnTool1;
    public Image m_adLogo1;
    public Image m_toolNumbg1;
    public Text m_toolNumtxt1;


    public Button m_btnTool2;
    public Image m_adLogo2;
    public Image m_toolNumbg2;
    public Text m_toolNumtxt2;
    public Transform m_animabg1;
    public Transform m_animabg2;
    public Transform m_animabg3;
    public Transform m_animabg4;
    public Transform m_animabg5;
    public Transform m_sizePos1;
    public Transform m_sizePos2;
    /// <summary>
    /// Per-goal progress for the five goal icons. Index i pairs with m_animabg(i+1), m_animafg(i+1)
    /// and m_animaNum(i+1), and m_aniNumMax holds each target, where 0 means the goal is unused.
    /// </summary>
    private int[] m_aniNum = new int[] { 0, 0, 0, 0, 0 };
    private int[] m_aniNumMax = new int[] { 0, 0, 0, 0, 0 };

    public Transform m_animafg1;
    public Transform m_animafg2;
    public Transform m_animafg3;
    public Transform m_animafg4;
    public Transform m_animafg5;
    public Text m_animaNum1;
    public Text m_animaNum2;
    public Text m_animaNum3;
    public Text m_animaNum4;
    public Text m_animaNum5;
    public Sequence m_animaNumSequence1;
    public Sequence m_animaNumSequence2;
    public Sequence m_animaNumSequence3;
    public Sequence m_animaNumSequence4;
    public Sequence m_animaNumSequence5;



    private TrapGroupView m_TrapGroupView;

    /// <summary>
    /// Target camera Y. startGameView sets it to the top of the climb, and downCamera subtracts 3.5
    /// for each floor.
    /// </summary>
    private float m_moveY;
    private Sequence m_cameraEff1;
    private Sequence m_cameraEff2;
    /// <summary>
    /// m_trapNums counts the remaining traps. m_trapNumMax is the starting count minus 30, which is
    /// the span the progress slider covers.
    /// </summary>
    public int m_trapNums;
    public int m_trapNumMax;

    private Vector3 m_touchSPos;

    /// <summary>
    /// Yaw of m_cameraBg when the touch began. onTouchMove adds the whole drag angle to this value
    /// instead of adding a little each frame.
    /// </summary>
    private float m_rotaVal;
    /// <summary>
    /// True once a drag has passed the 20-pixel threshold, which stops onTouchClick from also
    /// firing a shot.
    /// </summary>
    private bool m_isMove;

    private string m_trapAddStr = "a1";

    public Text m_missscoreTxt;
    public Transform m_missscoreTxtBg;

    private int m_scoreVal;
    private Sequence m_txtSeq;
    /// <summary>
    /// Score batching: m_isAddTxt marks a burst in progress, and m_AddTxtTimes is the delay that
    /// grows for each queued increment.
    /// </summary>
    private bool m_isAddTxt;
    private float m_AddTxtTimes;
    // Use this for initialization
    void Start()
    {
        // Moving both size markers under this transform puts their localPosition in this object's
        // space, which is what clickShot measures the aim area in.
        m_sizePos2.SetParent(transform);
        m_sizePos1.SetParent(transform);
    }
    void OnDisable()
    {
        // Stops the repeating ad poll started in OnEnable so it does not keep running while the
        // view is inactive.
        CancelInvoke("IsAdCatch");
    }
    void OnEnable()
    {
        // Buttons start with the ad fallback off. The poll switches it on once an ad is reported
        // ready, first after 1 second and then every 6 seconds.
        setBtnTp();
        InvokeRepeating("IsAdCatch", 1.0f, 6.0f);
    }

    void IsAdCatch()
    {
        // Asks the Android side "isCatchAd" and passes readyAd as the callback, which calls
        // setBtnTp(true).
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("isCatchAd", "", readyAd);
    }
    void readyAd()
    {
        setBtnTp(true);
    }
    /// <summary>
    /// Refreshes both tool buttons with the same rule. With stock above zero, the button is enabled
    /// and shows its count badge. With zero or less, the badge is hidden, and the button is enabled
    /// with the ad logo only when adCatch is true. A call with the default false, such as from
    /// OnEnable or startGameView, disables the button again until readyAd runs.
    /// </summary>
    public void setBtnTp(bool adCatch = false)
    {
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_tool1Nums <= 0)
        {
            if (adCatch)
            {
                m_btnTool1.interactable = true;
                m_adLogo1.gameObject.SetActive(true);
            }
            else
            {
                m_btnTool1.interactable = false;
                m_adLogo1.gameObject.SetActive(false);
            }

            m_toolNumbg1.gameObject.SetActive(false);
        }
        else
        {
            m_toolNumtxt1.text = Util.Singleton<GameManager>.Instance.m_UserInfo.m_tool1Nums + "";
            m_btnTool1.interactable = true;
            m_adLogo1.gameObject.SetActive(false);
            m_toolNumbg1.gameObject.SetActive(true);
        }

        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_tool2Nums <= 0)
        {
            if (adCatch)
            {
                m_btnTool2.interactable = true;
                m_adLogo2.gameObject.SetActive(true);
            }
            else
            {
                m_btnTool2.interactable = false;
                m_adLogo2.gameObject.SetActive(false);
            }

            m_toolNumbg2.gameObject.SetActive(false);
        }
        else
        {
            m_toolNumtxt2.text = Util.Singleton<GameManager>.Instance.m_UserInfo.m_tool2Nums + "";
            m_btnTool2.interactable = true;
            m_adLogo2.gameObject.SetActive(false);
            m_toolNumbg2.gameObject.SetActive(true);
        }



    }

    //初始化游戏
    public void initGameView()
    {
        // Resets the view for a new level: it clears flags and goal counts, removes balls and
        // effects, rebuilds the trap group and stops the win camera tweens. The loaded ball is
        // dropped here, and in the code shown startGameView loads a new one through addBall.
        m_isStartGame = false;
        m_ballNow = null;
        m_ballRd = null;
        m_btnTool1.gameObject.SetActive(true);
        m_btnTool2.gameObject.SetActive(true);
        m_ballNumTxt.gameObject.SetActive(false);
        m_timeBg.gameObject.SetActive(false);
        m_isConShoot = false;
        m_isBumpShoot = false;
        m_rEndImg.gameObject.SetActive(false);

        // Both goal arrays are zeroed because setFloors only writes entries whose goal is
        // positive. Without this, values left from the last level would stay in breakTrap's win
        // check.
        for (int i = 0; i < m_aniNum.Length; i++)
        {
            m_aniNum[i] = 0;
        }

        for (int i = 0; i < m_aniNumMax.Length; i++)
        {
            m_aniNumMax[i] = 0;
        }

        if (m_FailView.gameObject.activeSelf)
        {
            m_FailView.gameObject.SetActive(false);
        }

        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);
        removeAllChild(m_effBg);
        addTrapGroup("a1", true);

        if (m_cameraEff1 != null)
        {
            m_cameraEff1.Pause();
            m_cameraEff1 = null;
        }

        if (m_cameraEff2 != null)
        {
            m_cameraEff2.Kill();
            m_cameraEff2 = null;
        }


        // Pauses every tween on m_cameraBg, including the endless win spin, and returns the camera
        // to a 5-degree downward tilt.
        m_cameraBg.DOPause();
        m_Camera.transform.localEulerAngles = new Vector3(5, 0, 0);
        m_SliderTxt.text = "0%";
        m_isAddTxt = false;
        m_AddTxtTimes = 0;
    }

    /// <summary>
    /// Lays out the active goal icons in a centred row, 130 units apart at y = -120. num is the
    /// number of goals with a positive target, and the first x is -(num - 1) * 65. With num = 3 the
    /// start is -130, giving x = -130, 0 and 130, while a single goal sits at 0. Each shown icon's
    /// label starts at 0 over its target, and every completion overlay is hidden.
    /// </summary>
    void initAni(int num)
    {
        m_animabg1.gameObject.SetActive(false);
        m_animabg2.gameObject.SetActive(false);
        m_animabg3.gameObject.SetActive(false);
        m_animabg4.gameObject.SetActive(false);
        m_animabg5.gameObject.SetActive(false);
        m_animafg1.gameObject.SetActive(false);
        m_animafg2.gameObject.SetActive(false);
        m_animafg3.gameObject.SetActive(false);
        m_animafg4.gameObject.SetActive(false);
        m_animafg5.gameObject.SetActive(false);

        int startInd = 0 - (num - 1) * 65;
        int adds = 0;
        for (int i = 0; i < m_aniNumMax.Length; i++)
        {
            if (m_aniNumMax[i] > 0)
            {
                if (i == 0)
                {
                    m_animabg1.localPosition = new Vector3(startInd + adds * 130, -120, 0);
                    m_animabg1.gameObject.SetActive(true);
                    m_animaNum1.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 1)
                {
                    m_animabg2.localPosition = new Vector3(startInd + adds * 130, -120, 0);
                    m_animabg2.gameObject.SetActive(true);
                    m_animaNum2.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 2)
                {
                    m_animabg3.localPosition = new Vector3(startInd + adds * 130, -120, 0);
                    m_animabg3.gameObject.SetActive(true);
                    m_animaNum3.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 3)
                {
                    m_animabg4.localPosition = new Vector3(startInd + adds * 130, -120, 0);
                    m_animabg4.gameObject.SetActive(true);
                    m_animaNum4.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 4)
                {
                    m_animabg5.localPosition = new Vector3(startInd + adds * 130, -120, 0);
                    m_animabg5.gameObject.SetActive(true);
                    m_animaNum5.text = "0/" + m_aniNumMax[i];
                }
                // adds counts only the icons that are shown, so unused goals leave no gap in the
                // row.
                adds++;
            }
        }
    }

    void startAni(int[] inds)
    {

    }

    /// <summary>
    /// Starts play: it updates the level labels, loads the first ball and animates the camera climb
    /// while m_cameraBg spins. Only the sequence's final callback runs the ad check, calls
    /// m_TrapGroupView.addEnd and enables shooting.
    /// </summary>
    public void startGameView(int mod, int lv)
    {
        this.m_ballNumTxt.gameObject.SetActive(true);
        MainMenuView.m_isFirst = false;
        m_isEnd = false;
        Util.Singleton<GameManager>.Instance.startGame();
        m_Slider.value = 0;
        int nowLv = Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd;
        // The labels show the previous, current and next level index. On level 1 the previous
        // badge is hidden because it would read 0.
        if (nowLv == 1)
        {
            //第一关等于0 隐藏
            this.m_lastLvImg.gameObject.SetActive(false);

        }
        else
        {
            this.m_lastLvImg.gameObject.SetActive(true);
        }
        this.m_lastLvTxt.text = (nowLv - 1) + "";
        this.m_nowLvTxt.text = nowLv + "";
        this.m_nextLvTxt.text = (nowLv + 1) + "";

        //初始化场景
        gameObject.SetActive(true);
        addBall();

        // Test mode pulls the camera back to z = -40. Further down, it also replaces the per-floor
        // climb with a fixed 1-second rise to y = 21.
        m_Camera.transform.localPosition = new Vector3(0, 7, -10);

        if (AppConst.m_isTest)
        {
            m_Camera.transform.localPosition = new Vector3(0, 7, -40);
        }


        // The top 8 floors need no climb. Example: 40 floors gives floorNums = 32 and needTimes =
        // 32 / 8 + 1 = 5 by integer division. The camera then rises to 32 * 3.5 + 7 = 119 over 5
        // seconds while the background turns five times, and shooting opens at 5.1 seconds.
        int floorNums = m_TrapGroupView.getFloorNums() - 8;
        int needTimes = floorNums / 8 + 1;
        m_floors = floorNums;

        setBtnTp();
        if (AppConst.m_isTest)
        {
            m_moveY = 21f;

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0f, m_Camera.transform.DOLocalMoveY(21f, 1f, false).SetEase(Ease.InSine));
            sequence.Insert(0f, m_cameraBg.DOLocalRotate(new Vector3(0, 360f, 0), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.InSine));
            sequence.InsertCallback(0.1f, () =>
            {
                IsAdCatch();
                m_TrapGroupView.addEnd();
                m_isStartGame = true;
            });
        }
        else
        {
            // 42/12 is 3.5 units per floor, the same step downCamera uses, so after floorNums
            // steps the camera is back at y = 7.
            m_moveY = floorNums * (42f / 12f) + 7;

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0f, m_Camera.transform.DOLocalMoveY(floorNums * (42f / 12f) + 7, needTimes).SetEase(Ease.InSine));
            sequence.Insert(0f, m_cameraBg.DOLocalRotate(new Vector3(0, 360f * needTimes, 0), needTimes, RotateMode.LocalAxisAdd).SetEase(Ease.InSine));

            sequence.InsertCallback(needTimes + 0.1f, () =>
            {
                IsAdCatch();
                m_TrapGroupView.addEnd();
                m_isStartGame = true;
            });

        }



    }



    /// <summary>
    /// Lowers the camera by one floor step in half a second. m_floors is decremented before the
    /// check, so with m_floors = 32 calls 1 to 32 move the camera from 119 down to 7, and later
    /// calls only decrement. Pausing first stops any unfinished step, so the new tween starts from
    /// the camera's current point.
    /// </summary>
    public void downCamera()
    {
        if (AppConst.m_isTest)
        {
            return;
        }

        m_floors--;
        if (m_floors >= 0)
        {
            m_Camera.transform.DOPause();
            m_moveY -= (42f / 12f);
            m_Camera.transform.DOLocalMoveY(m_moveY, 0.5f, false);
        }
    }

    public void saveGame()
    {
        // Resumes after a failure with 10 balls. It clears m_isEnd so the level can end again,
        // hides the fail view and the timer, and loads a ball. Raising the count also makes a
        // pending gameFail do nothing, because gameFail checks the count again.
        m_isEnd = false;
        m_FailView.gameObject.SetActive(false);
        m_ballNumTxt.gameObject.SetActive(true);
        m_timeBg.gameObject.SetActive(false);
        Util.Singleton<GameManager>.Instance.m_ballNum = 10;
        addBall();
        m_btnTool1.gameObject.SetActive(true);
        m_btnTool2.gameObject.SetActive(true);
    }

    //胜利或失败显示
    public void endGameView(bool isWin)
    {
        // The win path runs once: it is skipped while the win view is showing, and again once
        // m_isEnd is set.
        if (isWin)
        {
            if (!m_WinView.gameObject.activeSelf)
            {
                if (m_FailView.gameObject.activeSelf)
                {
                    m_FailView.gameObject.SetActive(false);
                }
                if (m_isEnd)
                {
                    return;
                }
                m_isEnd = true;
                m_ballNow.SetActive(false);
                m_ballNumTxt.gameObject.SetActive(false);
                AudioManager.PlayEffectAudio("win");
                // m_missInd advances at once, so the win view shown at 2 seconds and the next
                // startGameView both see the new level.
                Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd++;
                Util.Singleton<GameManager>.Instance.OnPause();



                Sequence sq = DOTween.Sequence();
                sq.InsertCallback(2, () =>
                {
                    m_WinView.gameObject.SetActive(true);
                    m_WinView.showEf();
                });

                // Over 0.8 seconds the camera rises 5, pulls back 20 and loses its tilt, starting
                // from wherever it stood at the win.
                sq.Insert(0f, m_Camera.transform.DOLocalMoveY(m_Camera.transform.localPosition.y + 5, 0.8f, false));
                sq.Insert(0f, m_Camera.transform.DOLocalMoveZ(m_Camera.transform.localPosition.z - 20, 0.8f, false));
                sq.Insert(0f, m_Camera.transform.DOLocalRotate(Vector3.zero, 0.8f));
                // Both camera sequences are kept so initGameView can stop them. s2 loops forever
                // at one turn per 20 seconds until then.
                m_cameraEff1 = sq;

                Sequence s2 = DOTween.Sequence();
                s2.Append(m_cameraBg.DORotate(new Vector3(0, 360, 0), 20, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
                s2.SetEase(Ease.Linear).SetLoops(-1);
                m_cameraEff2 = s2;



                // The celebration effect sits at the trap group origin at double scale. It is
                // removed with the trap group the next time addTrapGroup clears m_trapBg.
                GameObject eff = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/presentblast"));
                eff.transform.SetParent(m_trapBg);
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localScale = new Vector3(2, 2, 2);

                // The high score is replaced only when it is beaten, and OnPause is called again
                // after the update.
                if (m_scoreVal > Util.Singleton<GameManager>.Instance.m_UserInfo.m_hightSrc)
                {
                    Util.Singleton<GameManager>.Instance.m_UserInfo.m_hightSrc = m_scoreVal;
                    Util.Singleton<GameManager>.Instance.OnPause();
                }
            }
        }
        else
        {
            // The fail path shows the fail view once for each time m_isEnd is set.
            if (m_isEnd)
            {
                return;
            }
            m_isEnd = true;
            m_FailView.showView();
        }
        // The tool buttons hide here whenever neither m_isEnd guard returned early.
        m_btnTool1.gameObject.SetActive(false);
        m_btnTool2.gameObject.SetActive(false);
    }

    //移除图层上所有子节点
    void removeAllChild(Transform tran)
    {
        // childCount is read once and children are destroyed by index. This works because Destroy
        // defers the actual removal to the end of the frame, so the indexes stay valid during the
        // loop and the children remain present for the rest of this frame.
        int num = tran.childCount;
        for (int i = 0; i < num; i++)
        {
            Transform child = tran.GetChild(i);
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }


    //添加一个管道组
    void addTrapGroup(string ind, bool isDelay = true)
    {
        // Only one trap group exists at a time. ind is stored, but doAdd chooses the prefab by
        // itself.
        removeAllChild(m_trapBg);

        m_trapAddStr = ind;
        doAdd();

    }

    void doAdd()
    {
        string trapStr = "TrapGroup_a1";
        int trapInd = 0;
        // Levels below 5 always use entry 1 of AppConst.m_TrapInfo. Later levels pick an entry at
        // random by scaling Random.value by the table length.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd < 5)
        {
            trapStr = AppConst.m_TrapInfo[1].m_ptname;
            trapInd = 1;
        }
        else
        {
            int rdNums = (int)(UnityEngine.Random.value * AppConst.m_TrapInfo.Length);
            trapStr = AppConst.m_TrapInfo[rdNums].m_ptname;
            trapInd = rdNums;
        }

        GameObject obj = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + trapStr));
        obj.transform.SetParent(m_trapBg);
        obj.transform.localPosition = new Vector3(0, -10, 0);
        obj.transform.localScale = Vector3.one;
        // m_trapInd is set before addTrap is called. The reference kept here supplies
        // startGameView's floor count and the group that receives addEnd.
        obj.GetComponent<TrapGroupView>().m_trapInd = trapInd;
        obj.GetComponent<TrapGroupView>().addTrap();
        m_TrapGroupView = obj.GetComponent<TrapGroupView>();
    }


    //添加一个小球
    void addBall()
    {
        // Out of balls: the radial timer fills over 3 seconds and then gameFail runs. gameFail
        // fails the level only if the count is still zero and no result has been taken.
        if (Util.Singleton<GameManager>.Instance.m_ballNum <= 0)
        {
            this.m_ballNumTxt.gameObject.SetActive(false);
            this.m_timeBg.gameObject.SetActive(true);
            m_timeSp.fillAmount = 0;
            m_timeSp.DOFillAmount(1, 3);
            Invoke("gameFail", 3);
            return;
        }
        // Each new ball gets a color index from GameManager.getColorInd, and changeColor switches
        // the progress bar and level badges to that color's sprites.
        int colorInd = Util.Singleton<GameManager>.Instance.getColorInd();
        GameObject ball = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Ball/bullet_01"));
        ball.transform.SetParent(m_ballBg);
        ball.transform.localPosition = Vector3.zero;
        ball.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        ball.GetComponentInChildren<BallView>().setColor(colorInd);
        ball.transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
        changeColor(colorInd);
        // The label shows the count before the decrement: with m_ballNum = 10 it reads 10 and the
        // count becomes 9. In color mode the count stays as it is.
        m_ballNumTxt.text = Util.Singleton<GameManager>.Instance.m_ballNum + "";
        if (!m_isConShoot)
        {
            Util.Singleton<GameManager>.Instance.m_ballNum--;
        }

        if (m_isConShoot)
        {
            ball.GetComponentInChildren<BallView>().m_isColor = true;
            ball.GetComponentInChildren<BallView>().changeSkin(1);
        }
        m_ballNow = ball;
        m_ballRd = null;
    }

    /// <summary>
    /// Takes the level's floor count, trap count and per-goal counts. Each positive goal becomes
    /// goal - 10, with a minimum of 1, and zero or negative entries leave the slot as initGameView
    /// zeroed it. Example: anims {25, 5, 0, 0, 0} gives targets {15, 1, 0, 0, 0}, and initAni lays
    /// out two icons.
    /// </summary>
    public void setFloors(int num, int trapNum, int[] anims)
    {
        m_floorTps.Clear();
        for (int i = 0; i < num; i++)
        {
            m_floorTps.Add(true);
        }

        m_floorMaxs = num;
        m_floorFuls = num;
        this.m_trapNums = trapNum;
        // The last 30 traps lie outside the slider's range, so the bar reaches 100% when 30
        // remain. Example: trapNum = 130 gives a span of 100.
        m_trapNumMax = trapNum - 30;

        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i] > 0)
            {
                m_aniNumMax[i] = anims[i] - 10;
                if (m_aniNumMax[i] <= 0)
                {
                    m_aniNumMax[i] = 1;
                }
            }
        }

        int aniNums = 0;
        for (int i = 0; i < m_aniNumMax.Length; i++)
        {
            if (m_aniNumMax[i] > 0)
            {
                aniNums++;
            }
        }

        initAni(aniNums);
    }






    //颜色背景
    public void changeColor(int ind)
    {

        // Maps color index 0 to 4 to a sprite set for the progress bar, its indicator and the
        // three level badges. Any other index leaves the sprites unchanged.
        if (ind == 3)
        {
            m_SliderBg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_jindu1");
            m_SliderFg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_jindu2");
            m_lastLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_xiao");
            m_nowLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_da");
            m_nextLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_xiao");
            m_SliderTc.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/lan_jindu_zhishi");
        }
        else if (ind == 2)
        {
            m_SliderBg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_jindu1");
            m_SliderFg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_jindu2");
            m_lastLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_xiao");
            m_nowLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_da");
            m_nextLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_xiao");
            m_SliderTc.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/hong_jindu_zhishi");
        }
        else if (ind == 4)
        {
            m_SliderBg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_jindu1");
            m_SliderFg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_jindu2");
            m_lastLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_xiao");
            m_nowLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_da");
            m_nextLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_xiao");
            m_SliderTc.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/qing_jindu_tishi");
        }
        else if (ind == 0)
        {
            m_SliderBg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_jindu1");
            m_SliderFg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_jidnu2");
            m_lastLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_xiao");
            m_nowLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_da");
            m_nextLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_xiao");
            m_SliderTc.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/huang_jindu_tishi");
        }
        else if (ind == 1)
        {
            m_SliderBg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_jindu1");
            m_SliderFg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_jindu2");
            m_lastLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_xiao");
            m_nowLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_da");
            m_nextLvImg.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_xiao");
            m_SliderTc.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/zi_jindu_tishi");
        }
    }

    //破坏掉落板
    public void breakFloor(int ind)
    {
        // Marks a floor broken only once, so repeat calls for the same index do not lower
        // m_floorFuls again.
        if (m_floorTps[ind])
        {
            m_floorTps[ind] = false;
            m_floorFuls--;
        }
    }

    /// <summary>
    /// Counts one destroyed trap of goal color ind. The slider value is 1 - (remaining - 30) /
    /// span. Example: with trapNum 130 and a span of 100, the first break leaves 129 and gives 1 -
    /// 99/100 = 0.01, shown as 1%. A goal whose count has gone past its target skips the label
    /// update and the win check.
    /// </summary>
    public void breakTrap(int ind)
    {
        if (m_isEnd)
        {
            return;
        }

        m_trapNums--;
        float val = 1.0f - (m_trapNums - 30) * 1f / m_trapNumMax;
        m_Slider.DOValue(val, 0.5f);
        int rds = (int)(val * 100);
        m_SliderTxt.text = rds + "%";

        // The count is raised before the check, so a goal with target 0 never matches. Unused
        // goals therefore never update their label and never remove a color.
        m_aniNum[ind]++;
        if (m_aniNum[ind] <= m_aniNumMax[ind])
        {
            if (ind == 0)
            {
                m_animaNum1.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];
                // Pauses the previous pulse and any tweens on the label so rapid hits do not
                // stack. The new pulse scales the label to 1.3 and back within 0.2 seconds.
                if (m_animaNumSequence1 != null)
                {
                    m_animaNumSequence1.Pause();
                    m_animaNum1.transform.DOPause();
                }

                Sequence sq = DOTween.Sequence();
                sq.Append(m_animaNum1.transform.DOScale(1.3f, 0.1f));
                sq.Append(m_animaNum1.transform.DOScale(1f, 0.1f));

                m_animaNumSequence1 = sq;
                // The completion overlay appears on the hit where the count lands exactly on the
                // target.
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg1.gameObject.SetActive(true);
                }
            }
            else if (ind == 1)
            {
                m_animaNum2.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];
                if (m_animaNumSequence2 != null)
                {
                    m_animaNumSequence2.Pause();
                    m_animaNum2.transform.DOPause();
                }

                Sequence sq = DOTween.Sequence();
                sq.Append(m_animaNum2.transform.DOScale(1.3f, 0.1f));
                sq.Append(m_animaNum2.transform.DOScale(1f, 0.1f));

                m_animaNumSequence2 = sq;
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg2.gameObject.SetActive(true);
                }
            }
            else if (ind == 2)
            {
                m_animaNum3.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];
                if (m_animaNumSequence3 != null)
                {
                    m_animaNumSequence3.Pause();
                    m_animaNum3.transform.DOPause();
                }

                Sequence sq = DOTween.Sequence();
                sq.Append(m_animaNum3.transform.DOScale(1.3f, 0.1f));
                sq.Append(m_animaNum3.transform.DOScale(1f, 0.1f));

                m_animaNumSequence3 = sq;
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg3.gameObject.SetActive(true);
                }
            }
            else if (ind == 3)
            {
                m_animaNum4.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];
                if (m_animaNumSequence4 != null)
                {
                    m_animaNumSequence4.Pause();
                    m_animaNum4.transform.DOPause();
                }

                Sequence sq = DOTween.Sequence();
                sq.Append(m_animaNum4.transform.DOScale(1.3f, 0.1f));
                sq.Append(m_animaNum4.transform.DOScale(1f, 0.1f));

                m_animaNumSequence4 = sq;
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg4.gameObject.SetActive(true);
                }
            }
            else if (ind == 4)
            {
                m_animaNum5.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];
                if (m_animaNumSequence5 != null)
                {
                    m_animaNumSequence5.Pause();
                    m_animaNum5.transform.DOPause();
                }

                Sequence sq = DOTween.Sequence();
                sq.Append(m_animaNum5.transform.DOScale(1.3f, 0.1f));
                sq.Append(m_animaNum5.transform.DOScale(1f, 0.1f));

                m_animaNumSequence5 = sq;
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg5.gameObject.SetActive(true);
                }
            }


            // A win needs every goal at or past its target, and unused goals with target 0 pass at
            // once. The m_isEnd guard in endGameView limits this to a single win.
            if (m_aniNum[0] >= m_aniNumMax[0]
                && m_aniNum[1] >= m_aniNumMax[1]
                && m_aniNum[2] >= m_aniNumMax[2]
                && m_aniNum[3] >= m_aniNumMax[3]
                && m_aniNum[4] >= m_aniNumMax[4])
            {
                //胜利条件达成
                endGameView(true);
            }
        }



        // On the hit that completes a goal, its color index goes to removeColorInd. This happens
        // once per goal, since the count lands on the target only once.
        if (m_aniNum[ind] == m_aniNumMax[ind])
        {
            Util.Singleton<GameManager>.Instance.removeColorInd(ind);
        }


    }

    void Update()
    {
        if (m_isConShoot)
        {
            // Color-mode countdown: the fill drains over 5 seconds, so a fill of 0.5 reads "2.5s".
            m_rEndTImeTxt.text = (m_rEndImg.fillAmount * 5).ToString("F1") + "s";
        }

        // The back key leaves the level through clickBack, except while a result view is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_WinView.gameObject.activeSelf || m_FailView.gameObject.activeSelf )
            {
                return;
            }
            clickBack();

        }
    }

    /// <summary>
    /// Same prefab path that addBall loads.
    /// </summary>
    public string getBallId()
    {
        return "Prefab/Ball/bullet_01";
    }

    public GameObject getBallObj()
    {
        return m_ballNow;
    }


    /// <summary>
    /// 轰爆按钮
    /// </summary>
    public void clickConTool()
    {
        // Uses a stocked bomb when AddTools(0, -1) returns true. Otherwise it offers rewarded ad
        // "4" and arms the bomb only in that ad's first callback, since the other two callbacks do
        // nothing. Either way, it changes the ball that is already loaded.
        if (Util.Singleton<GameManager>.Instance.AddTools(0, -1))
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "炸弹免费");
            m_isBumpShoot = true;
            m_ballNow.GetComponentInChildren<BallView>().m_isBump = true;
            m_ballNow.GetComponentInChildren<BallView>().changeSkin(0);
        }
        else
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("4", () =>
            {
                ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "炸弹激励");
                m_isBumpShoot = true;
                m_ballNow.GetComponentInChildren<BallView>().m_isBump = true;
                m_ballNow.GetComponentInChildren<BallView>().changeSkin(0);
            }, () =>
            {
            }, () =>
            {
            });
        }
    }

    public void clickColorTool()
    {
        // Starts or restarts the 5-second color mode. Cancelling the pending ReEndStop before
        // scheduling a new one means a second use restarts the full 5 seconds instead of ending
        // early, and the fill image drains in step. The loaded ball changes at once, and later
        // balls get the skin in addBall. Without stock, rewarded ad "5" does the same in its first
        // callback.
        if (Util.Singleton<GameManager>.Instance.AddTools(1, -1))
        {
            m_isConShoot = true;
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "彩球免费");
            CancelInvoke("ReEndStop");
            Invoke("ReEndStop", 5);
            m_rEndImg.gameObject.SetActive(true);
            m_rEndImg.fillAmount = 1;

            m_rEndImg.DOFillAmount(0, 5).SetEase(Ease.Linear);
            m_ballNow.GetComponentInChildren<BallView>().m_isColor = true;
            m_ballNow.GetComponentInChildren<BallView>().changeSkin(1);
        }
        else
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("5", () =>
            {
                m_isConShoot = true;
                ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "彩球激励");
                CancelInvoke("ReEndStop");
                Invoke("ReEndStop", 5);
                m_rEndImg.gameObject.SetActive(true);
                m_rEndImg.fillAmount = 1;

                m_rEndImg.DOFillAmount(0, 5).SetEase(Ease.Linear);
                m_ballNow.GetComponentInChildren<BallView>().m_isColor = true;
                m_ballNow.GetComponentInChildren<BallView>().changeSkin(1);
            }, () =>
            {
            }, () =>
            {
            });
        }
    }

    /// <summary>
    /// Ends color mode, so balls loaded afterwards use normal counting and the normal skin.
    /// </summary>
    void ReEndStop()
    {
        m_isConShoot = false;
        m_rEndImg.gameObject.SetActive(false);
    }



    //射击效果
    public void clickShot()
    {
        if (!m_isStartGame)
        {
            return;
        }
        // addBall decrements m_ballNum after showing it, so the count can reach 0 while a loaded
        // ball still waits. The shot is blocked once m_ballBg holds no loaded ball.
        if (Util.Singleton<GameManager>.Instance.m_ballNum < 0 || m_ballBg.childCount == 0)
        {
            return;
        }


        // The aim area is the span between the two size markers, and 720 by 1280 is the reference
        // size that scales the force. The tap's offset from screen centre is mapped into that
        // span, normalised to -1..1, then multiplied by 20 sideways and 30 upward. Example: with
        // maxJd = 720, a tap at the right edge gives xInd = 20, a sideways force of 12200, and a
        // centre tap gives (0, 6000, 33000).
        float maxJd = m_sizePos2.localPosition.x - m_sizePos1.localPosition.x;
        float maxJdy = m_sizePos1.localPosition.y - m_sizePos2.localPosition.y;
        float screenWidth = UnityEngine.Screen.width;
        float screenHeight = UnityEngine.Screen.height;

        float zx = maxJd / 720.0f;
        float zy = maxJdy / 1280.0f;


        Vector3 pos = Input.mousePosition;
        float posX = (pos.x - screenWidth / 2.0f) * (maxJd / screenWidth);
        float posY = (pos.y - screenHeight / 2.0f) * (maxJdy / screenHeight);

        float yInd = 0;//上下
        float zInd = 7.5f;//远近
        float xInd = posX / (maxJd / 2.0f) * 20.0f * zx;
        float yOffset = posY / (maxJdy / 2.0f) * 30.0f * zy;



        GameObject obj = getBallObj();
        if (obj != null)
        {

            // The waiting ball stays kinematic until now, and gravity is switched on just before
            // the push. Its rotation is reset so the relative force points the same way on every
            // shot, and the force vector is converted through this object's transform.
            obj.GetComponentInChildren<Rigidbody>().isKinematic = false;
            obj.transform.rotation = Quaternion.Euler(0, 0, 0);

            if (obj.GetComponentsInChildren<Rigidbody>().Length != 0)
            {
                obj.GetComponentsInChildren<Rigidbody>()[0].useGravity = true;
                obj.GetComponentsInChildren<Rigidbody>()[0].AddRelativeForce(transform.TransformDirection(new Vector3((yInd + xInd) * 610, (zInd + yOffset) * 800, 33000f)));
            }
        }

        // Moving the fired ball out of m_ballBg empties it, so addBall can load the next ball and
        // clickShot's childCount check can tell whether a ball is waiting.
        m_ballNow.transform.SetParent(m_ballRunBg);

        addBall();
        AudioManager.PlayEffectAudio("shoot");
    }

    void gameFail()
    {
        // Checks the state again because saveGame or another end may have happened during the
        // 3-second wait.
        if (Util.Singleton<GameManager>.Instance.m_ballNum <= 0 && !m_isEnd)
        {
            this.m_timeBg.gameObject.SetActive(false);
            endGameView(false);
        }
    }

    //返回
    public void clickBack()
    {
        if (!m_isStartGame)
        {
            return;
        }
        // Tears down the level and returns to the menu. The only difference from clickBackNoAd is
        // the flag passed to initView, which is false here.
        removeAllChild(m_trapBg);
        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);
        m_Camera.transform.localPosition = new Vector3(0, 1, -10);
        gameObject.SetActive(false);
        MainMenuView.m_this.initView(false);
        MainMenuView.m_this.m_LoadingView.showView();
    }

    //返回
    public void clickBackNoAd()
    {
        if (!m_isStartGame)
        {
            return;
        }
        removeAllChild(m_trapBg);
        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);
        m_Camera.transform.localPosition = new Vector3(0, 1, -10);
        gameObject.SetActive(false);
        MainMenuView.m_this.initView(true);
        MainMenuView.m_this.m_LoadingView.showView();
    }

    //开始移动
    public void onTouchEnter()
    {
        // Records the touch start and the current yaw, then pauses any tween on m_cameraBg so
        // dragging takes over from the intro spin or the win spin.
        m_touchSPos = Input.mousePosition;


        m_isMove = false;
        m_rotaVal = m_cameraBg.localRotation.eulerAngles.y;
        m_cameraBg.DOPause();
    }

    //开始拖拽
    public void onTouchMove()
    {
        Vector3 pos = Input.mousePosition;
        Vector3 offsetPos = pos - m_touchSPos;

        // Horizontal moves of 20 pixels or less are ignored until one passes the threshold. After
        // that, every move rotates the view, and nothing rotates before the game starts.
        if ((!m_isMove && offsetPos.x * offsetPos.x <= 20 * 20) || !m_isStartGame)
        {
            return;
        }

        m_isMove = true;
        // 720 pixels of horizontal drag turn the view 360 degrees, so 180 pixels give 90 degrees,
        // measured from the yaw captured at touch start.
        float rotaVal = offsetPos.x / 720 * 360;

        m_cameraBg.localRotation = Quaternion.Euler(0, m_rotaVal + rotaVal, 0);
    }

    //点击发射
    public void onTouchClick()
    {
        // A touch that became a drag never fires on release.
        if (m_isMove)
        {
            return;
        }

        clickShot();
    }

    //异常退出
    public void onTouchExit()
    {

    }

    public void addEnd()
    {
        // Ends a score burst, so the next addScore shows its point at once and the queued delay
        // starts again from zero.
        m_isAddTxt = false;
        m_AddTxtTimes = 0;
    }

    void addTxtS()
    {
        // Adds one point and pulses the score label, pausing any earlier pulse. It also spawns a
        // floating score effect at a random offset of up to about 100 to either side and up to 30
        // upward.
        m_scoreVal += 1;

        m_missscoreTxt.text = m_scoreVal + "";


        if (m_txtSeq != null)
        {
            m_txtSeq.Pause();
            m_missscoreTxt.transform.DOPause();
        }

        Sequence sq = DOTween.Sequence();
        sq.Append(m_missscoreTxt.transform.DOScale(1.3f, 0.1f));
        sq.Append(m_missscoreTxt.transform.DOScale(1f, 0.1f));

        m_txtSeq = sq;


        GameObject obj = GameObject.Instantiate(ResourcesLoad.Load<GameObject>("Prefab/scoreEff"));
        obj.transform.SetParent(m_missscoreTxtBg);
        int offsetX = (int)(UnityEngine.Random.value * 200) - 100;
        int offsetY = (int)(UnityEngine.Random.value * 30);
        obj.transform.localPosition = new Vector3(offsetX, offsetY, 0);
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.GetComponent<ScoreTxtView>().showView(1);
    }

    public void addScore(int tp)
    {
        // The first call of a burst scores at once. Each call while the burst runs queues addTxtS
        // with a delay that grows by 0.05 seconds per call, so the second and third quick calls
        // score 0.05 and 0.10 seconds after they are made. Each such call also moves addEnd to 1
        // second after itself. A single call schedules no addEnd, so the burst stays open until
        // addEnd or initGameView clears it.
        if (m_isAddTxt)
        {
            m_AddTxtTimes += 0.05f;
            
            Invoke("addTxtS", m_AddTxtTimes);
            CancelInvoke("addEnd");
            Invoke("addEnd", 1f);

            return;
        }

        m_isAddTxt = true;
        addTxtS();
    }
}
