/*
 * Static tables: three floor kinds, each naming its group and floor prefab with a block count of
 * 12, 16 or 20, and the five colours indexed by colour number.
 */
using UnityEngine;

public class AppConst
{
    public static bool m_isTest = false;

    public static TrapInfo[] m_TrapInfo = new TrapInfo[]
    {
        new TrapInfo("TrapGroup_a1", "trapGroupA", 12, 1),
        new TrapInfo("TrapGroup_a1", "trapGroupB", 16, 2),
        new TrapInfo("TrapGroup_a1", "trapGroupC", 20, 3),
    };

    // Colour 0 yellow, 1 purple, 2 red, 3 blue, 4 cyan.
    public static Color[] m_STrapColors = new Color[]
    {
        new Color(1f, 0.92f, 0.016f),
        new Color(0.6f, 0.2f, 0.8f),
        new Color(1f, 0f, 0f),
        new Color(0f, 0f, 1f),
        new Color(0f, 1f, 1f),
    };
}
