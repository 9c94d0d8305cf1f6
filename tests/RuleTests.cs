/*
 * Tests the game's rules by driving it through scripted commands passed to Run ("click", "wait",
 * "tap", "show", "open", "fall") and through direct calls on the views, the user data and the
 * Android callbacks, then asserting on view fields, on Printed output and on the JSON saved under
 * "UserInfo". Fields named with a running number are reached by name through Field. When the
 * screen refuses a command, Run returns a "refused:" line, and several tests assert on that text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and error paths the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Reads a public field by name through reflection so that numbered fields such as
    /// m_animaNum1..5 can be built from a string; a misspelt name makes GetField return null and
    /// the call throws.
    /// </summary>
    private static T Field<T>(object view, string name)
    {
        return (T)view.GetType().GetField(name).GetValue(view);
    }

    [Fact]
    public void ChainBreak_StopsAtAnotherColourAnUnopenedBlockAndACycle()
    {
        StartLevel();
        List<TrapView> opened = Opened();
        // The start block needs an opened neighbour of its own colour and a neighbour of another
        // colour, so a single walk must both go on and stop.
        TrapView start = opened.First(t => t.m_list.Any(n => n.getColor() == t.getColor() && opened.Contains(n)) && t.m_list.Any(n => n.getColor() != t.getColor()));
        TrapView same = start.m_list.First(n => n.getColor() == start.getColor() && opened.Contains(n));
        // The sensors collect each other: the two blocks form a cycle the walk must end.
        Assert.Contains(start, same.m_list);
        // The walk is started with the block's own colour.
        start.search(start.getColor(), 0);
        Assert.True(start.m_isDel && same.m_isDel);
        Assert.All(start.m_list.Where(n => n.getColor() != start.getColor()), n => Assert.False(n.m_isDel));
        // An unopened block is one whose m_trapColor tag is not "trap"; even when searched for its
        // own colour, it stays unmarked.
        TrapView closed = Game.m_trapBg.GetComponentsInChildren<TrapView>().First(t => t.m_trapColor.tag != "trap");
        closed.search(closed.getColor(), 0);
        Assert.False(closed.m_isDel);
    }

    [Fact]
    public void Floor_IsClearedOnlyWhenEveryBlockIsGoneOrTwoBelowIt()
    {
        StartLevel();
        // The top floor is the one with the highest y position.
        TrapfloorView top = Game.m_trapBg.GetComponentsInChildren<TrapfloorView>().OrderByDescending(f => f.transform.position.y).First();
        TrapView[] blocks = top.GetComponentsInChildren<TrapView>();
        float y = top.transform.position.y;
        Run("fall " + blocks[0].getColor());
        foreach (TrapView block in blocks.Skip(2))
        {
            block.transform.position = new Vector3(0, y - 2, 0);
        }
        // Placed 1.9 below instead of 2, this block keeps the floor from counting as cleared.
        blocks[1].transform.position = new Vector3(0, y - 1.9f, 0);
        Run("wait 1.5");
        // While the top floor is uncleared, the number of opened blocks stays at 8*16-1.
        Assert.Equal(8 * 16 - 1, Game.m_trapBg.GetComponentsInChildren<TrapView>().Count(t => t.m_trapColor.tag == "trap"));
        blocks[1].transform.position = new Vector3(0, y - 2, 0);
        Run("wait 1");
        // With every remaining block at y-2, 16 more blocks count as opened.
        Assert.Equal(9 * 16 - 1, Game.m_trapBg.GetComponentsInChildren<TrapView>().Count(t => t.m_trapColor.tag == "trap"));
    }

    [Fact]
    public void Goals_AreTheColourCountLessTenAtLeastOneAndProgressCountsPastThirty()
    {
        // Each goal is the colour count less 10, with a minimum of 1: 25 gives 15, 8 and 10 give
        // 1, 11 gives 1, and 40 gives 30.
        Game.setFloors(10, 130, new[] { 25, 8, 11, 10, 40 });
        Assert.Equal(new[] { "0/15", "0/1", "0/1", "0/1", "0/30" }, Enumerable.Range(1, 5).Select(i => Field<Text>(Game, "m_animaNum" + i).text));
        for (int i = 0; i < 50; i++)
        {
            Game.breakTrap(0);
        }
        // The first goal stops at 15/15 even after 50 breaks; the other goals are still unmet, so
        // the level has not ended.
        Assert.Equal("50%", Game.m_SliderTxt.text);
        Assert.Equal("15/15", Game.m_animaNum1.text);
        Assert.False(Game.m_isEnd);
    }

    [Fact]
    public void AddTools_RefusesToGoBelowZeroAndThenChangesNothing()
    {
        User.m_tool1Nums = 0;
        Assert.False(Gm.AddTools(0, -1));
        Assert.Equal(0, User.m_tool1Nums);
        // The saved JSON still holds 1, because setting the field directly does not save and the
        // refused call saved nothing.
        Assert.Contains("\"m_tool1Nums\":1", PlayerPrefs.GetString("UserInfo", ""));
        // Index 0 is tool 1 and index 1 is tool 2.
        Assert.True(Gm.AddTools(1, -1));
        Assert.False(Gm.AddTools(1, -1));
        Assert.Equal(0, User.m_tool2Nums);
        Assert.True(Gm.AddTools(0, 2));
        Assert.Equal("2", Game.m_toolNumtxt1.text);
        Assert.Contains("\"m_tool1Nums\":2", PlayerPrefs.GetString("UserInfo", ""));
    }

    [Fact]
    public void Skins_UnlockInTheShopAtTheirLevelAndOnWinningLevels10To40()
    {
        ShopView shop = View<ShopView>();
        foreach ((int skin, int level) in new[] { (1, 10), (2, 20), (3, 40), (4, 60) })
        {
            User.m_missInd = level - 1;
            shop.initInd();
            // For example, skin 1 at level 10 with m_missInd 9 shows "(9/10)". Lock and selection
            // fields are numbered skin+1.
            Assert.Equal("(" + (level - 1) + "/" + level + ")", Field<Text>(shop, "m_text" + skin).text);
            Assert.True(Field<Transform>(shop, "m_lockBg" + (skin + 1)).gameObject.activeSelf);
            User.m_missInd = level;
            shop.initInd();
            Assert.False(Field<Transform>(shop, "m_lockBg" + (skin + 1)).gameObject.activeSelf);
            Assert.True(Field<Transform>(shop, "m_slting" + (skin + 1)).gameObject.activeSelf);
        }
        WinView win = View<WinView>();
        foreach ((int level, int skin) in new[] { (9, 0), (10, 1), (20, 2), (40, 3) })
        {
            User.m_missInd = level;
            win.showEf();
            // A seven-entry array of ones for skins 0..skin followed by zeros; at level 20, for
            // example, it is {1,1,1,0,0,0,0}. Level 9 unlocks only skin 0.
            Assert.Equal(new[] { 1, 1, 1, 1, 0, 0, 0 }.Take(skin + 1).Concat(new int[6 - skin]), User.m_skinInfos);
        }
        Assert.Equal(1, User.m_skinInd);
        Assert.Equal("skybox/1/Space_Nebula_Green", RenderSettings.skybox.name);
    }

    [Fact]
    public void WinInterstitial_ShowsOnTwoNextClicksOfThree()
    {
        StartLevel();
        WinView win = View<WinView>();
        // These are running totals over four next clicks: the first click shows no interstitial,
        // the second and third each show one, and the fourth shows none.
        int[] expected = { 0, 1, 2, 2 };
        foreach (int ads in expected)
        {
            win.gameObject.SetActive(true);
            win.showEf();
            Run("wait 1.1", "click WinView.clickNext", "wait 1.5");
            Assert.Equal(ads, Count("showIntAd(4)"));
        }
    }

    [Fact]
    public void RewardedAds_ChangeNothingUntilAndroidAnswers()
    {
        Run("click MainMenuView.clickShopView", "click ShopView.buyInd 5", "wait 1");
        Assert.Contains("currentActivity.showRwAd(6)", Printed);
        Assert.Equal(0, User.m_skinInfos[5]);
        // Closing or failing the ad leaves skin 5 locked; only onRwComplete unlocks it and turns
        // on m_slting6.
        Android.onRwClose("");
        Android.onRwError("");
        Assert.Equal(0, User.m_skinInfos[5]);
        Android.onRwComplete("");
        Assert.Equal(1, User.m_skinInfos[5]);
        Assert.True(View<ShopView>().m_slting6.gameObject.activeSelf);
        Run("click ShopView.clickBack");
        User.m_tool1Nums = 0;
        StartLevel();
        // With no tool 1 left, the button stays off until Android reports an ad ready, and then it
        // shows the ad logo.
        Assert.False(Game.m_btnTool1.interactable);
        Android.onReady("");
        Assert.True(Game.m_btnTool1.interactable && Game.m_adLogo1.gameObject.activeSelf);
        Run("click MainGameView.clickConTool", "wait 1");
        Assert.Contains("currentActivity.showRwAd(4)", Printed);
        // The rewarded tool takes effect only on completion.
        Assert.False(Loaded().m_isBump);
        Android.onRwComplete("");
        Assert.True(Loaded().m_isBump);
    }

    [Fact]
    public void Screen_RefusesHiddenOrOffButtonsAndTouchesUnderAPopupAndShowsOnlyWhatIsVisible()
    {
        Assert.Equal("refused: m_soundBtn is hidden", Run("click MainMenuView.clickSoundBtn"));
        Assert.Equal("refused: no button opens ShopView", Run("open ShopView"));
        Run("click MainMenuView.clickShopView");
        string shop = Run("show");
        Assert.Contains("ShopView/m_useing1: shown", shop);
        Assert.Contains("ShopView/m_adBtn1: shown", shop);
        // No selection marker is listed on a fresh shop, because show lists only visible elements.
        Assert.DoesNotContain("m_slting", shop);
        Run("click ShopView.clickBack");
        StartLevel();
        Run("click MainGameView.clickColorTool");
        // The first click uses up tool 2, so the second is refused and no rewarded ad is
        // requested.
        Assert.Equal("refused: m_btnTool2 is off", Run("click MainGameView.clickColorTool"));
        Assert.DoesNotContain("showRwAd", Printed);
        string game = Run("show");
        Assert.DoesNotContain("m_toolNumtxt2", game);
        Assert.DoesNotContain("m_lastLvTxt", game);
        Game.endGameView(true);
        Run("wait 2.1");
        // Two seconds after the win, the next button is not yet on, and touches beneath the popup
        // are refused.
        Assert.Equal("refused: m_rw2Btn is off", Run("click WinView.clickNext"));
        Assert.Equal("refused: WinView covers the game", Run("tap 360 640"));
        Assert.Equal("refused: m_btnTool1 is hidden", Run("click MainGameView.clickConTool"));
        Assert.DoesNotContain("m_toolNumtxt1", Run("show"));
        // One second later the click goes through and closes the win view.
        Run("wait 1", "click WinView.clickNext");
        Assert.False(View<WinView>().gameObject.activeSelf);
    }
}
