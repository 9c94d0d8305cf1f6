/*
 * Each block of a trap floor takes a random color from GameManager, becomes an active target once
 * its floor is revealed, and, when hit, destroys itself and spreads the hit to its same-colored
 * neighbors. m_list holds those neighbors and is filled by the trigger child. search walks m_list
 * recursively and awards one point and a vibration per block destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Util;

public class TrapView : MonoBehaviour
{
    public List<TrapView> m_list = new List<TrapView>();
    private bool m_isInit = false;
    public TrapfloorView m_TrapfloorView;
    public TrapGroupView m_TrapGroupView;
    public GameObject m_trapColor;
    public GameObject m_trapfw;
    public bool m_isDel;
    public bool m_isDown;
    /// <summary>
    /// Stays -1 until setColor runs; setTp and search compare against this index.
    /// </summary>
    private int m_colorInd = -1;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void init()
    {
        this.gameObject.GetComponent<Rigidbody>().useGravity = false;
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        setColor();
    }

    /// <summary>
    /// Material files are numbered from 1, so color index 0 loads marterial/1.
    /// </summary>
    private void setColor()
    {
        int colorInd = Singleton<GameManager>.Instance.getColorInd();
        this.gameObject.GetComponent<MeshRenderer>().material = ResourcesLoad.Load<Material>("marterial/" + (colorInd + 1));
        m_colorInd = colorInd;
    }
    public void initColor()
    {
        this.gameObject.GetComponent<MeshRenderer>().material.color = Color.black;
    }


    /// <summary>
    /// isBt true keeps the block kinematic without gravity, as used for the bottom floor, while
    /// false lets it fall. The color child goes onto layer 16 plus the color index, e.g. color 2 on
    /// 18; an index outside 0..4 leaves its layer unchanged.
    /// </summary>
    public void setTp(bool isBt)
    {
        m_trapColor.tag = "trap";
        this.gameObject.GetComponent<MeshRenderer>().material.color = Color.white;
        m_isInit = true;
        if (m_colorInd == 0)
        {
            m_trapColor.layer = 16;
        }
        else if (m_colorInd == 1)
        {
            m_trapColor.layer = 17;
        }
        else if (m_colorInd == 2)
        {
            m_trapColor.layer = 18;
        }
        else if (m_colorInd == 3)
        {
            m_trapColor.layer = 19;
        }
        else if (m_colorInd == 4)
        {
            m_trapColor.layer = 20;
        }
        this.gameObject.layer = 22;
        if (!isBt)
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = true;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            this.gameObject.GetComponent<Rigidbody>().useGravity = false;
            this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public int getColor()
    {
        return m_colorInd;
    }

    public void search(int ind, int num)
    {
        if (m_isDel)
        {
            return;
        }
        if (m_colorInd != ind)
        {
            return;
        }
        if (this.transform == null)
        {
            return;
        }
        if (!m_isInit)
        {
            return;
        }
        // Marking the block deleted before recursing stops neighbors that list it back, so cycles
        // in m_list end.
        m_isDel = true;
        // Destroy is deferred to the end of the frame, so the transform and fields below are still
        // readable.
        this.transform.SetParent(null);
        Destroy(this.gameObject);
        MainMenuView.m_this.m_MainGameView.breakTrap(m_colorInd);
        ControlsBase<AndroidControl>.Instance.PlayShock(50);
        MainMenuView.m_this.m_MainGameView.addScore(1);
        string path = "Prefab/fx/blast";
        // Past the fifth block in a chain, only every third count spawns a blast, e.g. 6 and 9 do
        // and 7 and 8 do not; the others just continue the chain.
        if (num > 5)
        {
            if (num % 3 != 0)
            {
                for (int i = 0; i < m_list.Count; i++)
                {
                    if (m_list[i] != null)
                    {
                        num++;
                        m_list[i].search(ind, num);
                    }
                }
                return;
            }
        }
        GameObject eff = Instantiate(ResourcesLoad.Load<GameObject>(path));
        eff.transform.SetParent(MainMenuView.m_this.m_MainGameView.m_effBg);
        eff.transform.localPosition = this.transform.localPosition;
        eff.transform.localScale = Vector3.one;
        ParticleSystem[] particles = eff.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem prt in particles)
        {
            var main = prt.main;
            main.startColor = AppConst.m_STrapColors[ind];
        }
        // Random angles on all three axes vary how each blast looks; the sequence below removes it
        // after two seconds.
        float xR = Random.value * 360;
        float yR = Random.value * 360;
        float zR = Random.value * 360;
        eff.transform.localRotation = Quaternion.Euler(new Vector3(xR, yR, zR));
        var sq = DOTween.Sequence();
        sq.AppendInterval(2f);
        sq.AppendCallback(() =>
        {
            eff.transform.SetParent(null);
            Destroy(eff);
        });
        // num grows by one for each neighbor visited, so counts run on across siblings rather than
        // measuring depth.
        for (int i = 0; i < m_list.Count; i++)
        {
            if (m_list[i] != null)
            {
                num++;
                m_list[i].search(ind, num);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
