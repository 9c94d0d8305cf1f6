/*
 * Each test drives the game the way a player would, then checks the result. It passes command
 * strings such as click, wait, tap, drag, hit, fall, key and open to GameTest.Run. It then checks
 * widget state, the UserInfo fields and the lines the audio and Android calls print to the
 * captured console. GameTest's constructor has already launched a fresh scene on an empty prefs
 * file and run one second of frames, so each test starts on the menu at level 1. Saved rereads the
 * prefs file, which shows whether the game wrote a value out with PlayerPrefs.Save rather than
 * only holding it in memory.
 */
using System;
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job of shared/DESIGN.md, through the game's own classes as the example joins them.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Assigning FilePath to itself clears the stub's cached values, so the next read loads the
    /// JSON file again. Any value set but never saved is dropped, for the running game as well as
    /// for the new GameManager built here.
    /// </summary>
    private UserInfo Saved()
    {
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        return new GameManager().m_UserInfo;
    }

    /// <summary>
    /// Colour indexes 0 to 4 map to the public fields m_animaNum1 to m_animaNum5; for example,
    /// colour 2 reads m_animaNum3.
    /// </summary>
    private Text GoalText(int colour)
    {
        return (Text)typeof(MainGameView).GetField("m_animaNum" + (colour + 1)).GetValue(Game);
    }

    [Fact]
    public void Launch_ShowsTheMenuStartsTheMusicAndBuildsTheTower()
    {
        // On an empty prefs file the best score starts at 0.
        Assert.Equal("Highest Score: 0", View<MainMenuView>().m_txt.text);
        Assert.False(Game.gameObject.activeSelf);
        Assert.Contains("[audio] play Audio/bgm (loop)", Printed);
        Assert.Contains("currentActivity.showIntAd(2)", Printed);
        Assert.True(View<LoadingView>().gameObject.activeSelf);
        // Level 1 builds 9 floors of 16 blocks, so 144 in all; SavedProgress expects 11 floors at
        // level 3.
        Assert.Equal(9 * 16, Game.m_trapBg.GetComponentsInChildren<TrapView>().Length);
        // The loading cover is still up after the constructor's one second of frames and is gone
        // 0.1 s later.
        Run("wait 0.1");
        Assert.False(View<LoadingView>().gameObject.activeSelf);
    }

    [Fact]
    public void Settings_SwitchSoundAndVibrationAndSaveThem()
    {
        MainMenuView menu = View<MainMenuView>();
        Run("click MainMenuView.clickSysBtn");
        // The sprite names equal resource paths because the stub's Resources.Load names each
        // placeholder after its path.
        Assert.Equal("Texture/Ui/Game/btn_music_o", menu.m_soundBtn.sprite.name);
        Assert.Equal("Texture/Ui/Game/btn_zhendong_o", menu.m_sharkBtn.sprite.name);
        Run("click MainMenuView.clickSoundBtn", "click MainMenuView.clickSharkBtn");
        Assert.True(AudioManager.m_isStop);
        Assert.Contains("[audio] stop Audio/bgm", Printed);
        Android.PlayShock(50);
        Assert.DoesNotContain("playShock", Printed);
        // Both switches must have reached the prefs file, not just the in-memory UserInfo.
        Assert.False(Saved().SoundState || Saved().YaoState);
        // These two clicks close the panel and open it again, and the icons now show the other
        // state of each switch.
        Run("click MainMenuView.clickSysBtn", "click MainMenuView.clickSysBtn");
        Assert.Equal("Texture/Ui/Game/btn_music_d", menu.m_soundBtn.sprite.name);
        Assert.Equal("Texture/Ui/Game/btn_zhendong", menu.m_sharkBtn.sprite.name);
        Run("click MainMenuView.clickSoundBtn", "click MainMenuView.clickSharkBtn");
        Android.PlayShock(50);
        Assert.Contains("currentActivity.playShock(50)", Printed);
        // The music starts once at launch and again when sound is switched back on.
        Assert.Equal(2, Count("[audio] play Audio/bgm"));
    }

    [Fact]
    public void Shop_ShowsEachSkinAndEquipsOne()
    {
        ShopView shop = View<ShopView>();
        // Setting the level to 10 puts skin 2 part way to its goal, shown as (10/20).
        User.m_missInd = 10;
        Run("click MainMenuView.clickShopView");
        Assert.True(shop.m_useing1.gameObject.activeSelf);
        Assert.True(shop.m_slting2.gameObject.activeSelf);
        Assert.Equal("(10/20)", shop.m_text2.text);
        Assert.True(shop.m_lockBg3.gameObject.activeSelf);
        Assert.True(shop.m_adBtn1.gameObject.activeSelf && shop.m_adBtn2.gameObject.activeSelf);
        Run("click ShopView.selectInd 1");
        Assert.Equal(1, User.m_skinInd);
        Assert.Equal("skybox/1/Space_Nebula_Green", RenderSettings.skybox.name);
        Assert.True(shop.m_useing2.gameObject.activeSelf && shop.m_slting1.gameObject.activeSelf);
        // Run answers with a refusal instead of clicking when the target is hidden; index 5
        // belongs to the sixth skin, whose select button is not shown, so the equipped skin stays
        // 1.
        Assert.Equal("refused: m_slting6 is hidden", Run("click ShopView.selectInd 5"));
        Assert.Equal(1, User.m_skinInd);
        Run("key Escape");
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void Rate_SavesTheClickAndOpensTheStore()
    {
        Run("click MainMenuView.skipMarket");
        // The click must be saved to the file, not just set in memory.
        Assert.True(Saved().m_isClickSkip);
        Assert.Contains("currentActivity.skipMarket()", Printed);
    }

    [Fact]
    public void StartLevel_FliesInOpensTheTopFloorsAndLoadsABall()
    {
        Run("click MainMenuView.clickStartMissGame");
        Assert.False(View<MainMenuView>().gameObject.activeSelf);
        Assert.Equal("1", Game.m_nowLvTxt.text);
        Assert.Equal("2", Game.m_nextLvTxt.text);
        Assert.False(Game.m_lastLvImg.gameObject.activeSelf);
        // Level 1 shows 29 balls, and WinPopup expects 30 at level 2.
        Assert.Equal("29", Game.m_ballNumTxt.text);
        Assert.InRange(Loaded().getColor(), 0, 4);
        // No block opens until the 1.5-second fly-in ends; then 8 of the 9 floors open.
        Assert.Empty(Opened());
        Run("wait 1.5");
        Assert.Equal(8 * 16, Opened().Count);
        // This expects the camera 3.5 above 7, that is 10.5, and Floors expects 7 once one floor
        // is cleared.
        Assert.Equal(1 * 3.5f + 7, Game.m_Camera.transform.localPosition.y, 2);
        for (int c = 0; c < 5; c++)
        {
            int blocks = Game.m_trapBg.GetComponentsInChildren<TrapView>().Count(t => t.getColor() == c);
            // Each goal counts all blocks of that colour, opened or not, minus 10, with a floor of
            // 1; for example, 30 blue blocks give 0/20 and 6 give 0/1.
            Assert.Equal("0/" + Math.Max(blocks - 10, 1), GoalText(c).text);
        }
    }

    [Fact]
    public void Turn_ADragTurnsTheRigAndIsNoShot()
    {
        StartLevel();
        Run("drag 360");
        Assert.Equal(180f, Game.m_cameraBg.localEulerAngles.y, 0);
        Assert.Equal("29", Game.m_ballNumTxt.text);
        // A 15-pixel drag counts as a tap: a ball is fired and the rig keeps its angle.
        Run("drag 15");
        Assert.Equal("28", Game.m_ballNumTxt.text);
        Assert.Equal(180f, Game.m_cameraBg.localEulerAngles.y, 0);
    }

    [Fact]
    public void Shoot_FiresTheLoadedBallAndLoadsTheNext()
    {
        StartLevel();
        BallView ball = Loaded();
        Run("tap 360 900");
        Assert.Same(ball, Fired());
        Assert.False(ball.GetComponent<Rigidbody>().isKinematic);
        Assert.True(ball.GetComponent<Rigidbody>().useGravity);
        Assert.NotSame(ball, Loaded());
        // After one shot the label reads 28, while GameManager's count is 27.
        Assert.Equal("28", Game.m_ballNumTxt.text);
        Assert.Equal(27, Gm.m_ballNum);
        Assert.Contains("play Audio/shoot", Printed);
    }

    [Fact]
    public void Break_ABallBreaksItsColourAndTheConnectedBlocks()
    {
        StartLevel();
        int before = Opened().Count;
        // A ball hitting a colour other than its own, (c + 1) % 5, breaks nothing.
        Run("tap 360 640", "hit " + (Loaded().getColor() + 1) % 5);
        Assert.Equal(before, Opened().Count);
        int c = Loaded().getColor();
        // The test expects the hit to land on the highest opened block of the ball's colour.
        TrapView target = Opened().Where(t => t.getColor() == c).OrderByDescending(t => t.transform.position.y).First();
        Run("tap 360 640", "hit " + c);
        Assert.True(target.m_isDel);
        Assert.All(target.m_list.Where(n => n.getColor() == c && n.m_trapColor.tag == "trap"), n => Assert.True(n.m_isDel));
        int broken = before - Opened().Count;
        Assert.StartsWith(broken + "/", GoalText(c).text);
        // As an example, with 6 blocks broken the bar reads (1 - (144 - 6 - 30) / 114) * 100 =
        // 5.26, truncated to 5%.
        Assert.Equal((int)((1f - (144 - broken - 30) / 114f) * 100) + "%", Game.m_SliderTxt.text);
        Run("wait 1");
        // The score label catches up with the broken count within a second, and by then the fired
        // ball has been removed.
        Assert.Equal(broken + "", Game.m_missscoreTxt.text);
        Assert.Null(Fired());
    }

    [Fact]
    public void Fall_ABlockInThePlantIsRemovedAndCounts()
    {
        StartLevel();
        // The test expects fall 2 to take the highest opened block of colour 2; after 0.1 s that
        // block is destroyed and compares equal to null.
        TrapView block = Opened().Where(t => t.getColor() == 2).OrderByDescending(t => t.transform.position.y).First();
        Run("fall 2", "wait 0.1");
        Assert.True(block == null);
        Assert.StartsWith("1/", GoalText(2).text);
    }

    [Fact]
    public void Floors_AClearedFloorOpensTheNextAndLowersTheCamera()
    {
        StartLevel();
        TrapfloorView top = Game.m_trapBg.GetComponentsInChildren<TrapfloorView>().OrderByDescending(f => f.transform.position.y).First();
        // Each fall takes the highest opened block of its colour, so dropping one block per colour
        // of the top floor's blocks empties that floor.
        foreach (TrapView block in top.GetComponentsInChildren<TrapView>())
        {
            Run("fall " + block.getColor());
        }
        // The cleared floor's 16 blocks are gone at once, and the next floor opens only after the
        // 1.5-second move, when the camera has come down 3.5.
        Assert.Equal(7 * 16, Opened().Count);
        Run("wait 1.5");
        Assert.Equal(8 * 16, Opened().Count);
        Assert.Equal(7f, Game.m_Camera.transform.localPosition.y, 2);
    }

    [Fact]
    public void Boosters_TheBombBreaksTheTouchingBlocksOfAnyColour()
    {
        StartLevel();
        Run("click MainGameView.clickConTool");
        // Clicking the bomb booster uses it up, and the loaded ball becomes a bomb.
        Assert.Equal(0, User.m_tool1Nums);
        Assert.True(Loaded().m_isBump);
        Run("tap 360 640");
        // For each colour this takes the highest opened block and keeps the first one that touches
        // an opened block of a different colour, so the test can show that the bomb breaks other
        // colours too.
        TrapView target = Enumerable.Range(0, 5).Select(c => Opened().Where(t => t.getColor() == c).OrderByDescending(t => t.transform.position.y).FirstOrDefault())
            .First(t => t != null && t.m_list.Any(n => n.getColor() != t.getColor() && n.m_trapColor.tag == "trap"));
        Run("hit " + target.getColor());
        Assert.True(target.m_isDel);
        Assert.All(target.m_list.Where(n => n.m_trapColor.tag == "trap"), n => Assert.True(n.m_isDel));
    }

    [Fact]
    public void Boosters_TheColourBallBreaksAnyColourForFiveSecondsWithoutCountingDown()
    {
        StartLevel();
        Run("click MainGameView.clickColorTool", "tap 360 640", "tap 360 640");
        Assert.Equal(0, User.m_tool2Nums);
        // Two shots during the colour booster leave the count at 28, while a normal shot lowers it
        // to 27.
        Assert.Equal(28, Gm.m_ballNum);
        Assert.True(Loaded().m_isColor);
        // The hit uses a colour other than the fired ball's, yet the block still breaks.
        int other = (Fired().getColor() + 1) % 5;
        TrapView target = Opened().Where(t => t.getColor() == other).OrderByDescending(t => t.transform.position.y).First();
        Run("hit " + other);
        Assert.True(target.m_isDel);
        // Once the 5 seconds are over, the mode is off and the next tap counts down again.
        Run("wait 5", "tap 360 640");
        Assert.False(Game.m_isConShoot);
        Assert.Equal(27, Gm.m_ballNum);
    }

    [Fact]
    public void Win_MovesToTheNextLevelSavesTheBestScoreAndShowsThePopup()
    {
        StartLevel();
        // A first break makes the score non-zero, so the saved best score shows a real value.
        Run("tap 360 640", "hit " + Loaded().getColor(), "wait 1");
        int score = int.Parse(Game.m_missscoreTxt.text);
        WinLevel();
        // Winning level 1 saves level 2 and the level's score to the file.
        Assert.Equal(2, Saved().m_missInd);
        Assert.Equal(score, Saved().m_hightSrc);
        WinView win = View<WinView>();
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal("Highest Score: " + score, win.m_txt.text);
        Assert.Contains(win.m_rwIcon.sprite.name, new[] { "Texture/Ui/Game/boom_ball", "Texture/Ui/Game/Color_ball" });
    }

    [Fact]
    public void WinPopup_NextStartsTheNextLevelAndTheRewardWaitsForTheAd()
    {
        StartLevel();
        WinLevel();
        // The second WinLevel is reached only after the next level's 1.5-second fly-in, so the
        // player can shoot again.
        Run("click WinView.clickNext", "wait 0.2");
        Assert.False(View<WinView>().gameObject.activeSelf);
        Assert.Equal("2", Game.m_nowLvTxt.text);
        Assert.Equal("30", Game.m_ballNumTxt.text);
        Run("wait 1.5");
        WinLevel();
        int tools = User.m_tool1Nums + User.m_tool2Nums;
        Run("click WinView.clickReward", "wait 1");
        Assert.Contains("currentActivity.showRwAd(1)", Printed);
        // The popup stays open and no reward is given until the rewarded-ad callback arrives.
        Assert.True(View<WinView>().gameObject.activeSelf);
        // Android.onRwComplete stands in for the ad finishing; it adds one booster of either kind
        // and moves on to level 3.
        Android.onRwComplete("");
        Run("wait 0.2");
        Assert.Equal(tools + 1, User.m_tool1Nums + User.m_tool2Nums);
        Assert.Equal("3", Game.m_nowLvTxt.text);
    }

    [Fact]
    public void Lose_NoBallsLeftShowsTheFailPopupToReviveOrGiveUp()
    {
        StartLevel();
        for (int i = 0; i < 29; i++)
        {
            // These 29 taps fire every ball of level 1.
            Run("tap 360 640");
        }
        // A tap with no ball loaded fires nothing and leaves the 3-second timer running.
        Run("wait 2", "tap 360 640", "wait 0.9");
        Assert.Equal(29, Count("play Audio/shoot"));
        // 2.9 s after the last shot the timer is still more than 90% full and the fail popup is
        // not up yet; it shows by 3.1 s.
        Assert.True(Game.m_timeSp.fillAmount > 0.9f);
        Assert.False(View<FailView>().gameObject.activeSelf);
        Run("wait 0.2");
        Assert.True(View<FailView>().gameObject.activeSelf);
        Run("click FailView.clickRevive");
        Assert.True(View<FailView>().gameObject.activeSelf);
        // Only the ad callback revives: it closes the popup and gives 10 more balls.
        Android.onRwComplete("");
        Assert.False(View<FailView>().gameObject.activeSelf);
        Assert.Equal("10", Game.m_ballNumTxt.text);
        for (int i = 0; i < 10; i++)
        {
            Run("tap 360 640");
        }
        // The 10 extra balls are fired and the 3-second timer runs out again before giving up.
        Run("wait 3.1", "click FailView.clickGiveUp");
        Assert.True(View<MainMenuView>().gameObject.activeSelf);
        Assert.False(Game.gameObject.activeSelf || View<FailView>().gameObject.activeSelf);
    }

    [Fact]
    public void Back_ReturnsToTheMenuWithAnInterstitialOnEverySecondReturn()
    {
        StartLevel();
        Run("key Escape", "wait 0.1");
        Assert.True(View<MainMenuView>().gameObject.activeSelf);
        Assert.False(Game.gameObject.activeSelf);
        // Leaving a level rebuilds the full tower of 144 unopened blocks.
        Assert.Equal(9 * 16, Game.m_trapBg.GetComponentsInChildren<TrapView>().Length);
        Assert.Empty(Opened());
        // The first return shows no interstitial, the second shows one and the third shows none
        // again.
        Assert.Equal(0, Count("showIntAd(5)"));
        StartLevel();
        Run("click MainGameView.clickBack");
        Assert.Equal(1, Count("showIntAd(5)"));
        StartLevel();
        Run("key Escape");
        Assert.Equal(1, Count("showIntAd(5)"));
    }

    [Fact]
    public void Pause_TimeStandsStillWhileThePanelIsOpen()
    {
        // The pause panel opens during the fly-in, and 2 s pass without any floor opening.
        Run("click MainMenuView.clickStartMissGame", "open SysView", "wait 2");
        Assert.Empty(Opened());
        // After closing the panel, the full 1.5 s fly-in still has to run before the floors open.
        Run("click SysView.clickClose", "wait 1.5");
        Assert.Equal(8 * 16, Opened().Count);
    }

    [Fact]
    public void FreeDiamondTip_FollowsItsEventsUntilTheViewIsDestroyed()
    {
        PublicView view = View<PublicView>();
        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsShow");
        Assert.True(view.m_dtips.gameObject.activeSelf);
        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsHide");
        Assert.False(view.m_dtips.gameObject.activeSelf);
        // Only the component is destroyed, and the stub does that at the end of a frame, so wait
        // 0.1 runs frames and OnDestroy runs before the next dispatch.
        UnityEngine.Object.Destroy(view);
        Run("wait 0.1");
        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsShow");
        Assert.False(view.m_dtips.gameObject.activeSelf);
    }

    [Fact]
    public void RewardDialog_IsMadeOnceAndASecondInstanceThrows()
    {
        RewardDialogView.OpenView(GameScene.DialogPath);
        RewardDialogView dialog = RewardDialogView.Instance;
        Assert.True(dialog != null);
        dialog.gameObject.SetActive(false);
        RewardDialogView.OpenView(GameScene.DialogPath);
        Assert.Same(dialog, RewardDialogView.Instance);
        Assert.True(dialog.gameObject.activeSelf);
        // Scene.call rethrows a message's exception unwrapped, so Assert.Throws sees
        // InvalidOperationException and not TargetInvocationException.
        Assert.Throws<InvalidOperationException>(() => new GameObject("second").AddComponent<RewardDialogView>());
    }

    [Fact]
    public void ScoreFloat_RisesFadesAndRemovesItself()
    {
        GameObject obj = new GameObject("score");
        // The object is built outside the game's scene. Start first runs at the next frame, so the
        // Text assigned on the next line is in place by then.
        ScoreShowView view = obj.AddComponent<ScoreShowView>();
        view.m_Txt = obj.AddComponent<Text>();
        Run("wait 0.7");
        // At 0.7 s the text is part way through its rise to 50 and its fade; by 1.19 s it has
        // reached 50, and within another 0.1 s it has destroyed itself.
        Assert.InRange(obj.transform.localPosition.y, 1f, 49f);
        Assert.InRange(view.m_Txt.color.a, 0.01f, 0.99f);
        Run("wait 0.49");
        Assert.Equal(50f, obj.transform.localPosition.y, 0);
        Run("wait 0.1");
        Assert.True(view == null);
    }

    [Fact]
    public void SavedProgress_TheNextLaunchReadsItBack()
    {
        User.m_hightSrc = 7;
        User.m_missInd = 3;
        User.SoundState = false;
        // OnPause is expected to save, since Launch then reads everything back from the prefs
        // file.
        Gm.OnPause();
        Launch();
        Assert.Equal("Highest Score: 7", View<MainMenuView>().m_txt.text);
        Assert.True(AudioManager.m_isStop);
        Assert.DoesNotContain("[audio] play Audio/bgm", Printed);
        // The tower reflects the saved level 3: 11 floors of 16 blocks.
        Assert.Equal(11 * 16, Game.m_trapBg.GetComponentsInChildren<TrapView>().Length);
    }

    [Fact]
    public void BackKeyOnTheMenu_AsksAndroidToQuit()
    {
        // Escape on the menu, unlike Escape during a level, goes to Android's back handler.
        Run("key Escape");
        Assert.Contains("currentActivity.doback()", Printed);
    }
}
