using UnityEngine;

/// <summary>
/// The ball. On hitting an opened block it breaks what its kind allows, then it is removed.
/// </summary>
public class BallView : MonoBehaviour
{
    public bool m_isBump;
    public bool m_isColor;
    private int m_colorInd = -1;

    public void setColor(int ind)
    {
        m_colorInd = ind;
        // Material names are 1-based, as for the blocks.
        GetComponent<MeshRenderer>().material = ResourcesLoad.Load<Material>("marterial/" + (ind + 1));
    }

    public int getColor()
    {
        return m_colorInd;
    }

    // 0 the bomb look, 1 the colour-ball look.
    public void changeSkin(int tp)
    {
        if (tp == 0)
        {
            GetComponent<MeshRenderer>().material = ResourcesLoad.Load<Material>("marterial/boom_ball");
        }
        else
        {
            GetComponent<MeshRenderer>().material = ResourcesLoad.Load<Material>("marterial/Color_ball");
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only an opened block's colour part carries the "trap" tag (TrapView.setTp).
        if (collision.collider.gameObject.tag != "trap")
        {
            return;
        }
        TrapView trap = collision.collider.gameObject.GetComponentInParent<TrapView>();
        if (m_isBump)
        {
            trap.search(trap.getColor(), 0);
            foreach (TrapView other in trap.m_list)
            {
                if (other != null)
                {
                    other.search(other.getColor(), 0);
                }
            }
        }
        else if (m_isColor)
        {
            trap.search(trap.getColor(), 0);
        }
        else
        {
            trap.search(m_colorInd, 0);
        }
        transform.SetParent(null);
        Destroy(gameObject);
    }
}
