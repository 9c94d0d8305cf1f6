using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved state and the rules of a round: balls, floors and the colours still dealt.
/// </summary>
public class GameManager
{
    public UserInfo m_UserInfo;
    public int m_ballNum;
    private List<int> m_colorInds = new List<int>();

    public GameManager()
    {
        string json = PlayerPrefs.GetString("UserInfo", "");
        m_UserInfo = json == "" ? new UserInfo() : JsonUtility.FromJson<UserInfo>(json);
    }

    public void OnPause()
    {
        PlayerPrefs.SetString("UserInfo", JsonUtility.ToJson(m_UserInfo));
        PlayerPrefs.Save();
    }

    //初始化游戏
    public void initGame()
    {
        m_colorInds = new List<int> { 0, 1, 2, 3, 4 };
        MainMenuView.m_this.m_MainGameView.initGameView();
    }

    public void startGame()
    {
        m_ballNum = 20 + getFloorNums(m_UserInfo.m_missInd);
    }

    public int getFloorNums(int missInd)
    {
        return System.Math.Min(8 + missInd, 30);
    }

    // A random colour among those still dealt; any of the five once none is.
    public int getColorInd()
    {
        if (m_colorInds.Count == 0)
        {
            return (int)(Random.value * 5) % 5;
        }
        return m_colorInds[(int)(Random.value * m_colorInds.Count) % m_colorInds.Count];
    }

    public void removeColorInd(int ind)
    {
        m_colorInds.Remove(ind);
    }

    // ind 0 is the bomb stock, 1 the colour-ball stock. A stock never falls below 0.
    public bool AddTools(int ind, int num)
    {
        if (ind == 0)
        {
            if (m_UserInfo.m_tool1Nums + num < 0)
            {
                return false;
            }
            m_UserInfo.m_tool1Nums += num;
        }
        else
        {
            if (m_UserInfo.m_tool2Nums + num < 0)
            {
                return false;
            }
            m_UserInfo.m_tool2Nums += num;
        }
        OnPause();
        MainMenuView.m_this.m_MainGameView.setBtnTp();
        return true;
    }
}
