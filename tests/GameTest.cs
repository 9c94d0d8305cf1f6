using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps static singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches a fresh scene, built by the example's own code, on a fresh saved state.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameScene m_scene;
    protected StringWriter m_out = new StringWriter();
    private readonly TextWriter m_console = Console.Out;
    private readonly string m_prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        Console.SetOut(m_out);
        Launch();
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        File.Delete(m_prefs);
    }

    /// <summary>
    /// Launches the game as a new run does: the saved state is read back from the prefs file.
    /// </summary>
    protected void Launch()
    {
        StandIn.Reset();
        m_out.GetStringBuilder().Clear();
        PlayerPrefs.FilePath = m_prefs;
        typeof(Util.Singleton<GameManager>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        MainMenuView.m_isFirst = true;
        m_scene = new GameScene();
        StandIn.RunFrames(1f);
    }

    protected MainGameView Game { get { return m_scene.m_game; } }
    protected GameManager Gm { get { return Util.Singleton<GameManager>.Instance; } }
    protected UserInfo User { get { return Gm.m_UserInfo; } }
    protected AndroidControl Android { get { return ControlsBase<AndroidControl>.Instance; } }
    protected string Printed { get { return m_out.ToString(); } }

    protected T View<T>() where T : MonoBehaviour
    {
        return (T)m_scene.m_views[typeof(T).Name];
    }

    protected string Run(params string[] lines)
    {
        return string.Concat(lines.Select(m_scene.Run));
    }

    protected int Count(string text)
    {
        return Printed.Split(text).Length - 1;
    }

    /// <summary>
    /// From the menu to the first moment the player can shoot.
    /// </summary>
    protected void StartLevel()
    {
        Run("click MainMenuView.clickStartMissGame", "wait 1.5");
    }

    protected List<TrapView> Opened()
    {
        return Game.m_trapBg.GetComponentsInChildren<TrapView>().Where(t => !t.m_isDel && t.m_trapColor.tag == "trap").ToList();
    }

    protected BallView Loaded()
    {
        return Game.m_ballBg.GetComponentInChildren<BallView>();
    }

    protected BallView Fired()
    {
        return Game.m_ballRunBg.GetComponentsInChildren<BallView>().LastOrDefault();
    }

    /// <summary>
    /// Drops opened blocks into the plant until every goal is met, then waits for the popup and
    /// its buttons.
    /// </summary>
    protected void WinLevel()
    {
        for (int i = 0; i < 100 && !Game.m_isEnd; i++)
        {
            for (int c = 0; c < 5; c++)
            {
                Run("fall " + c);
            }
            Run("wait 0.6");
        }
        Run("wait 3.1");
    }
}
