/*
 * Toggles the diamond tip object m_dtips in response to named events from Engine.EventsMgr,
 * subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PublicView : MonoBehaviour {
    public Transform m_dtips;
    // Use this for initialization
    void Start() {
        InitEventListener();
    }

    private void OnDestroy() {
        RemoveEventListener();
    }

    // Update is called once per frame
    void Update() {
    }

    private void reflushDiamond(object data) {
    }

    private void showDiamondTips(object data) {
        m_dtips.gameObject.SetActive(true);
    }

    private void hideDiamondTips(object data) {
        m_dtips.gameObject.SetActive(false);
    }

    public void InitEventListener() {
        Engine.EventsMgr.Instance.AttachEvent("Diamond_Reflush", reflushDiamond);
        Engine.EventsMgr.Instance.AttachEvent("Diamond_FreeTipsShow", showDiamondTips);
        Engine.EventsMgr.Instance.AttachEvent("Diamond_FreeTipsHide", hideDiamondTips);
    }
    /// <summary>
    /// Each detach must use the same event string and handler as its attach. Delegates made from
    /// the same method on the same instance compare equal, so the handlers added in Start are
    /// removed here.
    /// </summary>
    private void RemoveEventListener() {
        Engine.EventsMgr.Instance.DetachEvent("Diamond_Reflush", reflushDiamond);
        Engine.EventsMgr.Instance.DetachEvent("Diamond_FreeTipsShow", showDiamondTips);
        Engine.EventsMgr.Instance.DetachEvent("Diamond_FreeTipsHide", hideDiamondTips);
    }
}
