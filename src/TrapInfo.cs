/// <summary>
/// One tower type: the tower prefab, the floor prefab, blocks a floor and the floor turn type.
/// </summary>
public class TrapInfo
{
    public string m_ptname;
    public string m_name;
    public int m_num;
    public int m_rotatp;

    public TrapInfo(string ptname, string name, int num, int rotatp)
    {
        m_ptname = ptname;
        m_name = name;
        m_num = num;
        m_rotatp = rotatp;
    }
}
