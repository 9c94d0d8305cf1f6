/*
 * A trigger sensor on a block that learns the block's neighbors: touching a collider tagged wallfw
 * adds that collider's parent TrapView to m_TrapView.m_list, which search later follows. Touching
 * a plat removes the sensor itself.
 */
using UnityEngine;

public class TrapViewfw : MonoBehaviour
{
    public TrapView m_TrapView;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        string tag = other.gameObject.tag;
        switch (tag)
        {
            case "ball":
                break;
            case "plat":
                m_TrapView.m_TrapGroupView.delTrap();
                this.transform.SetParent(null);
                Destroy(this.gameObject);

                break;
            case "wallfw":
                // Contains keeps each neighbor at most once even when several of its colliders
                // touch.
                if(!m_TrapView.m_list.Contains(other.gameObject.GetComponentInParent<TrapView>()))
                    m_TrapView.m_list.Add(other.gameObject.GetComponentInParent<TrapView>());
                break;
            default:
                break;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        string tag = other.gameObject.tag;
        switch (tag)
        {
            case "ball":
                break;
            case "plat":
                break;
            case "wallfw":
                break;
            default:
                break;
        }
    }

}
