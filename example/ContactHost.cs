using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the part of Unity's trigger pass: each frame, every block sensor that is new touches the
/// "wallfw" collider of each block whose centre lies within one block of its own.
/// </summary>
public class ContactHost : MonoBehaviour
{
    // Blocks stand 3.6 apart, along the ring and from floor to floor.
    public const float BlockSize = 3.6f;
    public Transform m_trapBg;
    private HashSet<TrapViewfw> m_seen = new HashSet<TrapViewfw>();

    void Update()
    {
        TrapView[] traps = null;
        foreach (TrapViewfw sensor in m_trapBg.GetComponentsInChildren<TrapViewfw>())
        {
            if (!m_seen.Add(sensor))
            {
                continue;
            }
            traps = traps ?? m_trapBg.GetComponentsInChildren<TrapView>();
            foreach (TrapView other in traps)
            {
                if (other != sensor.m_TrapView && Vector3.Distance(other.transform.position, sensor.m_TrapView.transform.position) <= BlockSize * 1.1f)
                {
                    sensor.gameObject.SendMessage("OnTriggerEnter", wallOf(other));
                }
            }
        }
        m_seen.RemoveWhere(sensor => sensor == null);
    }

    static Collider wallOf(TrapView trap)
    {
        foreach (Collider col in trap.GetComponentsInChildren<Collider>())
        {
            if (col.gameObject.tag == "wallfw")
            {
                return col;
            }
        }
        return null;
    }
}
