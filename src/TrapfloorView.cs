/*
 * Watches one floor of TrapView objects and tells its TrapGroupView when pieces fall and when all
 * have fallen. Start gathers the child traps and links each one back to this floor. startView then
 * polls isBlock every 0.5 s after a 1 s delay. A trap counts as down once its y is 2 or more units
 * below the floor's y, and m_isDown stays set after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapfloorView : MonoBehaviour {
    public int m_floorInd = -1;
    public TrapGroupView m_TrapGroupView;
    private List<TrapView> m_objs;
    public bool m_isBreak = false;
    // Use this for initialization
    void Start() {
        m_objs = new List<TrapView>();
        TrapView[] arr = this.gameObject.GetComponentsInChildren<TrapView>();
        for (int i = 0; i < arr.Length; i++) {
            arr[i].m_TrapfloorView = this;
            m_objs.Add(arr[i]);
        }
    }

    public void startView() {
        InvokeRepeating("isBlock", 1, 0.5f);
    }

    /// <summary>
    /// Example with the floor at y = 5: a trap at y = 2.9 is at or below 3, so it is marked down
    /// and isBreak is set on that tick. The first pass stops at the first trap still above the
    /// line, so the second pass rescans the whole list for null, deleted or newly fallen traps.
    /// When no trap is above the line, an empty list included, delFloor runs, and breakFloor may
    /// follow in the same tick.
    /// </summary>
    void isBlock() {
        bool isAllDown = true;
        bool isBreak = false;
        for (int i = 0; i < m_objs.Count; i++) {
            if (m_objs[i] != null) {
                if (!m_objs[i].m_isDel) {
                    if (m_objs[i].m_isDown) {
                        continue;
                    }
                    if (m_objs[i].transform.position.y <= transform.position.y - 2) {
                        m_objs[i].m_isDown = true;
                        isBreak = true;
                    } else {
                        isAllDown = false;
                        break;
                    }
                } else {
                    isBreak = true;
                }
            } else {
                isBreak = true;
            }
        }
        if (!isAllDown) {
            for (int i = 0; i < m_objs.Count; i++) {
                if (m_objs[i] != null) {
                    if (!m_objs[i].m_isDel) {
                        if (m_objs[i].m_isDown || m_objs[i].transform.position.y > transform.position.y - 2) {
                            continue;
                        }
                        isBreak = true;
                        break;
                    } else {
                        isBreak = true;
                        break;
                    }
                } else {
                    isBreak = true;
                    break;
                }
            }
        }
        if (isAllDown) {
            m_TrapGroupView.delFloor(this);
        }
        if (isBreak) {
            m_TrapGroupView.breakFloor(this);
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
