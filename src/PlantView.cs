using UnityEngine;

public class PlantView : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// A trap entering this trigger is detached, destroyed and reported to the game view with its
    /// color.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
        onColl(collider);
    }

    void onColl(Collider collider) {
        // Detaching first removes it from its parent's hierarchy at once, since Destroy only takes
        // effect at the end of the frame.
        collider.transform.SetParent(null);
        Destroy(collider.gameObject);
        // Needs a TrapView on the collider; anything else entering the trigger throws here after
        // already being destroyed.
        MainMenuView.m_this.m_MainGameView.breakTrap(collider.gameObject.GetComponent<TrapView>().getColor());
    }
}
