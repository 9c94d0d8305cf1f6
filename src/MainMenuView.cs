/*
 * Drives the main menu screen: it shows the best score, starts a game through MainGameView, opens
 * the shop, and toggles the vibration and sound settings held in GameManager's user info. Start
 * publishes the instance through the static m_this, so that other views such as ShopView can call
 * changeView and reach MainGameView. It then runs initView and starts the background music.
 * initView is the way back to the menu: it resets the game and spaces out interstitial ads with a
 * counter. changeView swaps the scene skybox for the chosen skin, and unlockView slides a banner
 * in and out with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainMenuView : MonoBehaviour {
    /// <summary>
    /// Static handle to the menu, assigned in Start; it holds null until some instance's Start has
    /// run.
    /// </summary>
    public static MainMenuView m_this;
    public MainGameView m_MainGameView;
    public ShopView m_ShopView;
    public PublicView m_PublicView;
    public Image m_sharkBtn;
    public Image m_soundBtn;
    public LoadingView m_LoadingView;
    public Text m_txt;
    public Transform m_skipBtn;
    public Transform m_shopBtn;
    public Transform m_unlockBg;
    public Image m_unlockSp;
    public Text m_unlockTxt;
    /// <summary>
    /// Shared by all instances; while it is true, initView takes the launch path with the loading
    /// view and ad placement "2" instead of the counted ads.
    /// </summary>
    public static bool m_isFirst = true;

    /// <summary>
    /// Counts returns to the menu that were not flagged as ad returns; initView shows an ad on
    /// every second one.
    /// </summary>
    int m_adInd = 0;
    public bool m_isCatchAd;
    // Use this for initialization
    void Start() {
        // Must be assigned before initView, because the launch path there reaches the loading view
        // through m_this.
        m_this = this;
        initView();
        // The saved sound setting is copied into AudioManager.m_isStop before the volume is set
        // and the music is started.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.SoundState) {
            AudioManager.m_isStop = false;
        } else {
            AudioManager.m_isStop = true;
        }
        AudioManager.SetBGMVolume(100);
        AudioManager.PlayBGM("bgm");
    }

    void readyAd() {
        m_isCatchAd = true;
    }

    /// <summary>
    /// Unlike clickStartMissGame, this resets the game with initGame first and leaves the menu
    /// objects' visibility unchanged.
    /// </summary>
    public void nextMiss() {
        Util.Singleton<GameManager>.Instance.initGame();
        m_MainGameView.startGameView(1, 1);
    }

    /// <summary>
    /// Shows the menu, hides the game view, resets and pauses the game, and writes the saved high
    /// score. Passing isAd = true skips the counted ad.
    /// </summary>
    public void initView(bool isAd = false) {
        gameObject.SetActive(true);
        m_PublicView.gameObject.SetActive(true);
        m_shopBtn.gameObject.SetActive(true);
        m_MainGameView.gameObject.SetActive(false);
        Util.Singleton<GameManager>.Instance.initGame();
        Util.Singleton<GameManager>.Instance.OnPause();
        m_txt.text = "Highest Score: " + Util.Singleton<GameManager>.Instance.m_UserInfo.m_hightSrc.ToString();
        // On the launch path the loading view is shown and interstitial placement "2" is requested
        // with empty callbacks.
        if (m_isFirst) {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "启动页插屏");
            m_this.m_LoadingView.showView();
            ControlsBase<AdControl>.Instance.ShowIntAd("2", delegate () {
            }, delegate () {
            });
        }
        else if (!isAd) {
            // Trace from zero: the first call sees 0 and shows nothing, the second sees 1 and
            // requests placement "5", and the third sees 2 and shows nothing.
            if (m_adInd % 2 == 1) {
                ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "主页插屏");
                ControlsBase<AdControl>.Instance.ShowIntAd("5", delegate () {
                }, delegate () {
                });
            }
            m_adInd++;
        }
        // The skip button is hidden on every pass, whichever ad branch ran.
        m_skipBtn.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        // The back key is not handled here; it is forwarded to the Android side as "doback" with
        // empty callbacks.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ControlsBase<AndroidControl>.Instance.CallAndroidFunc("doback", "", delegate () { }, delegate () { });
        }
    }

    /// <summary>
    /// Toggles the shown state of the vibration and sound buttons. When a button is revealed, its
    /// sprite is first set from the saved state, using the "_o" sprite when the setting is on.
    /// </summary>
    public void clickSysBtn() {
        AudioManager.PlayEffectAudio("click", false, false);
        if (m_sharkBtn.gameObject.activeSelf) {
            m_sharkBtn.gameObject.SetActive(false);
        }
        else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.YaoState) {
                m_sharkBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_zhendong_o");
            }
            else {
                m_sharkBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_zhendong");
            }
            m_sharkBtn.gameObject.SetActive(true);
        }
        if (m_soundBtn.gameObject.activeSelf) {
            m_soundBtn.gameObject.SetActive(false);
        }
        else {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.SoundState) {
                m_soundBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_music_o");
            }
            else {
                m_soundBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_music_d");
            }
            m_soundBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flips YaoState and its sprite together, then calls GameManager.OnPause after the change.
    /// </summary>
    public void clickSharkBtn() {
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.YaoState) {
            Util.Singleton<GameManager>.Instance.m_UserInfo.YaoState = false;
            m_sharkBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_zhendong");
        }
        else {
            Util.Singleton<GameManager>.Instance.m_UserInfo.YaoState = true;
            m_sharkBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_zhendong_o");
        }
        Util.Singleton<GameManager>.Instance.OnPause();
    }
    public void clickSoundBtn() {

        // Besides flipping SoundState, it stops or restarts the background music at once and keeps
        // AudioManager.m_isStop in step with the setting.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.SoundState) {
            Util.Singleton<GameManager>.Instance.m_UserInfo.SoundState = false;
            m_soundBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_music_d");
            AudioManager.m_isStop = true;
            AudioManager.StopBGM();
        }
        else {
            Util.Singleton<GameManager>.Instance.m_UserInfo.SoundState = true;
            m_soundBtn.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/btn_music_o");
            AudioManager.m_isStop = false;
            AudioManager.PlayBGM("bgm");
        }
        Util.Singleton<GameManager>.Instance.OnPause();
    }

    /// <summary>
    /// Hides the menu, its shop button and PublicView before starting level view (1, 1). It does
    /// not call initGame, so it relies on initView having reset the game.
    /// </summary>
    public void clickStartMissGame() {
        AudioManager.PlayEffectAudio("click", false, false);
        m_shopBtn.gameObject.SetActive(false);
        gameObject.SetActive(false);
        m_PublicView.gameObject.SetActive(false);
        m_MainGameView.startGameView(1, 1);
    }

    public void clickShopView() {
        m_ShopView.showView();
        
    }

    /// <summary>
    /// The click flag is stored and OnPause is called before the market call is made.
    /// </summary>
    public void skipMarket() {
        ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "评分跳转");
        Util.Singleton<GameManager>.Instance.m_UserInfo.m_isClickSkip = true;
        Util.Singleton<GameManager>.Instance.OnPause();
        ControlsBase<AndroidControl>.Instance.CallAndroidSkipMarketFunc("skipMarket");
    }

    public void unlockView(int ind) {
        // Counts the skin flags equal to 1. With three owned skins the text reads "Unlock New
        // Skin\n(3 / 7)"; the 7 is fixed and is not taken from the array length.
        int all = 0;
        for (int i = 0; i < Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos.Length; i++) {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[i] == 1) {
                all += 1;
            }
        }
        m_unlockTxt.text = "Unlock New Skin\n(" + all + " / 7)";
        // Only values 1 to 6 pick a sprite; any other value keeps the sprite from the previous
        // call.
        if (ind == 1) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence1");
        }
        else if (ind == 2) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence2");
        }
        else if (ind == 3) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence3");
        }
        else if (ind == 4) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence4");
        }
        else if (ind == 5) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence5");
        }
        else if (ind == 6) {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/jiesuo_sence6");
        }
        // The banner moves to local x = -8 over 0.5 s, holds for 2 s, then returns to x = -413
        // over 0.5 s, so one call lasts 3 s.
        Sequence s = DOTween.Sequence();
        s.Append(m_unlockBg.DOLocalMoveX(-8, 0.5f).SetEase(Ease.InSine));
        s.AppendInterval(2);
        s.Append(m_unlockBg.DOLocalMoveX(-413, 0.5f).SetEase(Ease.OutSine));
    }
    
    public void changeView() {
        // Maps m_skinInd 0 to 6 to a skybox material. Any other value leaves the current skybox in
        // place.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 0) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/defu/WispySkyboxMat2");
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 1) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/1/Space_Nebula_Green");
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 2) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/2/Day Sun Mid Cloudslayer");
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 3) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/3/Cartoon_SunSetLightClouds");
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 4) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/5/SkyboxPurpleNebula_Material");
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 5) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/ad1/Green Nebula Skybox MAT");
            // Only skin 5 also slides in the unlock banner, showing sprite 5.
            unlockView(5);
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd == 6) {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/ad2/Space_Nebula_OrangeBlue");
        }
    }
}
