using System;

/// <summary>
/// The saved state; GameManager writes its public fields to PlayerPrefs as JSON.
/// </summary>
[Serializable]
public class UserInfo
{
    public bool SoundState = true;
    //震动
    public bool YaoState = true;
    public int m_hightSrc = 0;
    public int m_missInd = 1;
    public int m_skinInd = 0;
    // 1 = unlocked; skin 0 is unlocked from the start.
    public int[] m_skinInfos = new int[] { 1, 0, 0, 0, 0, 0, 0 };
    public bool m_isClickSkip = false;
    //炸弹
    public int m_tool1Nums = 1;
    //彩球
    public int m_tool2Nums = 1;
}
