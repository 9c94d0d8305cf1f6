/*
 * Builds a tower of trap floors under m_trapBg and reveals it one floor at a time from the top
 * down. addTrap instantiates the floors, gives each TrapView block a color, and reports the floor,
 * block and per-color counts to the main game view. addEnd then darkens the blocks and reveals the
 * first floors through changeColor. m_ind counts the floors not yet revealed, and each delFloor
 * call reveals the next one and lowers the camera. addTrap must run before the other methods,
 * since it creates both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class TrapGroupView : MonoBehaviour
{
    public Transform m_trapBg;
    /// <summary>
    /// Floor objects in creation order; index i sits at height 3.6 * i (floor 2 at y = 7.2), so the
    /// last entry is the top floor.
    /// </summary>
    private List<GameObject> m_lists;
    private List<TrapfloorView> m_floors;
    public int m_trapInd;
    /// <summary>
    /// Number of floors still hidden; changeColor reveals m_lists[m_ind - 1] and decrements this,
    /// reaching 0 once the bottom floor is shown.
    /// </summary>
    private int m_ind;
    // Start is called before the first frame update
    void Start()
    {

    }

    public int getFloorNums()
    {
        return m_floors.Count;
    }

    public void addTrap()
    {
        m_lists = new List<GameObject>();
        m_floors = new List<TrapfloorView>();
        int floorCount = Singleton<GameManager>.Instance.getFloorNums(
            Singleton<GameManager>.Instance.m_UserInfo.m_missInd);
        //增加楼层
        // The floor prefab, blocks per floor and turn type come from AppConst.m_TrapInfo, so
        // m_trapInd must be a valid index into it.
        int trapType = AppConst.m_TrapInfo[m_trapInd].m_rotatp;
        string trapName = AppConst.m_TrapInfo[m_trapInd].m_name;
        int trapNum = AppConst.m_TrapInfo[m_trapInd].m_num;
        for (int i = 0; i < floorCount; i++)
        {
            GameObject trap = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + trapName));
            trap.transform.SetParent(m_trapBg);
            trap.transform.localPosition = new Vector3(0, 3.6f * i, 0);
            trap.transform.localScale = Vector3.one;
            this.m_floors.Add(trap.GetComponent<TrapfloorView>());
            trap.GetComponent<TrapfloorView>().m_floorInd = i;
            trap.GetComponent<TrapfloorView>().m_TrapGroupView = this;
            m_lists.Add(trap);
            // Turn type 1 twists odd floors by 12 degrees and type 3 twists them by 8, which
            // alternates the pattern. Any other type turns floor i by 5 * i degrees in a spiral,
            // where floors at multiples of 72 land on a full 360 and keep the default rotation.
            if (trapType == 1)
            {
                if (i % 2 != 0)
                {
                    trap.transform.localRotation = Quaternion.Euler(0, 12, 0);
                }
            }
            else if (trapType == 3)
            {
                if (i % 2 != 0)
                {
                    trap.transform.localRotation = Quaternion.Euler(0, 8, 0);
                }
            }
            else
            {
                if (i % (360 / 5) != 0)
                {
                    trap.transform.localRotation = Quaternion.Euler(0, 5 * i, 0);
                }
            }
        }

        //初始化
        TrapView[] traps = this.gameObject.GetComponentsInChildren<TrapView>();
        // One counter per color index 0 to 4; getColor is valid only after init on the line above
        // has picked the color.
        int[] colorNums = new int[5];
        for (int i = 0; i < traps.Length; i++)
        {
            traps[i].init();
            traps[i].m_TrapGroupView = this;
            traps[i].m_trapColor.GetComponent<MeshCollider>().enabled = true;
            traps[i].m_trapColor.GetComponent<MeshCollider>().convex = true;
            colorNums[traps[i].getColor()]++;
        }
        // The block total assumes every floor holds trapNum blocks, e.g. 10 floors of 12 give 120.
        MainMenuView.m_this.m_MainGameView.setFloors(m_lists.Count, m_lists.Count * trapNum, colorNums);
        this.m_ind = m_lists.Count;
    }

    private void initColor()
    {
        if (AppConst.m_isTest)
        {
            return;
        }
        for(int i = 0; i < m_lists.Count; i++)
        {
            TrapView[] traps = m_lists[i].GetComponentsInChildren<TrapView>();
            foreach (TrapView trap in traps)
            {
                trap.initColor();
            }
        }
    }

    private void changeColor()
    {
        if (m_ind <= 0)
        {
            return;
        }
        // Reveals the highest hidden floor: its blocks become targets, the bottom floor stays
        // fixed and every other floor falls under gravity.
        TrapView[] traps = m_lists[m_ind - 1].GetComponentsInChildren<TrapView>();
        m_ind--;
        m_floors[m_ind].startView();
        for (int i = 0; i < traps.Length; i++)
        {
            traps[i].m_TrapGroupView = this;
            traps[i].m_trapColor.SetActive(true);
            traps[i].m_trapColor.GetComponent<MeshCollider>().enabled = true;
            traps[i].m_trapColor.GetComponent<MeshCollider>().convex = true;
            if (m_ind == 0)
            {
                traps[i].setTp(true);
            }
            else
            {
                traps[i].setTp(false);
                traps[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                traps[i].GetComponent<Rigidbody>().useGravity = true;
                traps[i].GetComponent<Rigidbody>().isKinematic = false;
                traps[i].GetComponent<MeshCollider>().enabled = true;
                traps[i].GetComponent<MeshCollider>().convex = true;
            }
        }

        // After a floor is revealed, the next floor down is frozen as kinematic on layer 22 so it
        // holds the floor above; nothing is prepared once the bottom floor is shown.
        if (m_ind <= 0)
        {
            return;
        }
        traps = m_lists[m_ind - 1].GetComponentsInChildren<TrapView>();
        for (int i = 0; i < traps.Length; i++)
        {
            traps[i].GetComponent<MeshCollider>().enabled = true;
            traps[i].GetComponent<MeshCollider>().convex = true;
            traps[i].m_TrapGroupView = this;
            traps[i].GetComponent<Rigidbody>().useGravity = false;
            traps[i].gameObject.layer = 22;
            traps[i].GetComponent<Rigidbody>().isKinematic = true;
            traps[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }

    public void addEnd()
    {
        initColor();
        TrapView[] traps = this.gameObject.GetComponentsInChildren<TrapView>();
        for (int i = 0; i < traps.Length; i++)
        {
            traps[i].m_TrapGroupView = this;
            traps[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        // Test mode makes one call per block; calls past the bottom floor return at the m_ind
        // check.
        if (AppConst.m_isTest)
        {
            for (int i = 0; i < traps.Length; i++)
            {
                changeColor();
            }
            return;
        }
        // Otherwise only the top eight floors are revealed at the start; later floors come from
        // delFloor.
        for (int i = 0; i < 8; i++)
        {
            changeColor();
        }
    }

    public void delTrap()
    {
    }

    public void delFloor(TrapfloorView floor)
    {
        // The Contains check makes repeated reports of the same floor do nothing, so each floor
        // reveals at most one more.
        if (m_floors.Contains(floor))
        {
            m_floors.Remove(floor);
            changeColor();
            MainMenuView.m_this.m_MainGameView.downCamera();
        }
    }


    public void breakFloor(TrapfloorView floor)
    {
        if (m_floors.Contains(floor))
        {
            MainMenuView.m_this.m_MainGameView.breakFloor(floor.m_floorInd);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
