using UnityEngine;

/// <summary>
/// Loading screen; it hides itself again after a short time.
/// </summary>
public class LoadingView : MonoBehaviour
{
    public void showView()
    {
        gameObject.SetActive(true);
        CancelInvoke("hideView");
        Invoke("hideView", 1f);
    }

    void hideView()
    {
        gameObject.SetActive(false);
    }
}
