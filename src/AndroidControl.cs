/*
 * Each CallAndroidFunc overload stores its callbacks in its own fields and then calls the named
 * activity method with one string. Because rewarded calls use separate fields, they never replace
 * the plain complete and error callbacks. A later call of the same overload replaces the earlier
 * callbacks. The callbacks are not cleared after running, so a repeated answer runs the same
 * callback again.
 */
using UnityEngine;

/// <summary>
/// Calls the current Android activity. The Java side answers by calling the receivers below on the
/// GameObject "AndroidControl" by name; each runs the callback kept by the call it answers.
/// </summary>
public class AndroidControl : ControlsBase<AndroidControl>
{
    public delegate void Callback();

    private Callback m_readyCall;
    private Callback m_completeCall;
    private Callback m_errorCall;
    private Callback m_rwCompleteCall;
    private Callback m_rwCloseCall;
    private Callback m_rwErrorCall;

    /// <summary>
    /// Looks up UnityPlayer.currentActivity through JNI on every call; nothing is cached.
    /// </summary>
    private AndroidJavaObject getActivity()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    //统计事件
    public void CallAndroidUseToolsFunc(string funcName, string para)
    {
        getActivity().Call(funcName, para);
    }

    //跳转商店
    public void CallAndroidSkipMarketFunc(string funcName)
    {
        getActivity().Call(funcName);
    }

    public void CallAndroidFunc(string funcName, string para, Callback ready)
    {
        m_readyCall = ready;
        getActivity().Call(funcName, para);
    }

    public void CallAndroidFunc(string funcName, string para, Callback complete, Callback error)
    {
        m_completeCall = complete;
        m_errorCall = error;
        getActivity().Call(funcName, para);
    }

    //激励视频
    public void CallAndroidFunc(string funcName, string para, Callback complete, Callback close, Callback error)
    {
        m_rwCompleteCall = complete;
        m_rwCloseCall = close;
        m_rwErrorCall = error;
        getActivity().Call(funcName, para);
    }

    // Vibrates only while vibration is on.
    public void PlayShock(long ms)
    {
        // The setting comes from the saved user info held by the GameManager singleton.
        if (Util.Singleton<GameManager>.Instance.m_UserInfo.YaoState)
        {
            getActivity().Call("playShock", ms);
        }
    }

    public void onReady(string msg)
    {
        run(m_readyCall);
    }

    public void onComplete(string msg)
    {
        run(m_completeCall);
    }

    public void onError(string msg)
    {
        run(m_errorCall);
    }

    public void onRwComplete(string msg)
    {
        run(m_rwCompleteCall);
    }

    public void onRwClose(string msg)
    {
        run(m_rwCloseCall);
    }

    public void onRwError(string msg)
    {
        run(m_rwErrorCall);
    }

    /// <summary>
    /// An answer arriving before any matching call finds a null callback and does nothing.
    /// </summary>
    private void run(Callback call)
    {
        if (call != null)
        {
            call();
        }
    }
}
