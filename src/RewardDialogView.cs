using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog singleton through ViewBase. m_Content is its text.
/// </summary>
public class RewardDialogView : ViewBase<RewardDialogView>
{
    public Text m_Content;
    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
