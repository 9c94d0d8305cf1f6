using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pauses the game while this panel is active, since timeScale 0 stops scaled time.
/// </summary>
public class SysView : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnEnable() {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Resets timeScale to 1 rather than to the earlier value, so a pause made elsewhere ends when
    /// this panel closes.
    /// </summary>
    void OnDisable() {
        Time.timeScale = 1;
    }

    public void clickClose() {
        gameObject.SetActive(false);
    }
}
