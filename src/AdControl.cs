/// <summary>
/// Interstitial and rewarded ads, shown by the Android side.
/// </summary>
public class AdControl : ControlsBase<AdControl>
{
    //插屏
    public void ShowIntAd(string id, AndroidControl.Callback complete, AndroidControl.Callback error)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showIntAd", id, complete, error);
    }

    //激励视频
    public void ShowRwAd(string id, AndroidControl.Callback complete, AndroidControl.Callback close, AndroidControl.Callback error)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showRwAd", id, complete, close, error);
    }
}
