using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating "+value" score popup.
/// </summary>
public class ScoreTxtView : MonoBehaviour {
    public Text m_txt;
    public TextEffAnimation m_TextEffAnimation;
	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Sets the text before starting the animation so the first frame shows the new value.
    /// </summary>
    public void showView(int val) {
        m_txt.text = "+" + val;
        m_TextEffAnimation.startMove();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
