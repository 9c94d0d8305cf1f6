using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreShowView : MonoBehaviour
{
    public Text m_Txt;

    // Start is called before the first frame update
    void Start()
    {
        // After a 0.2 s delay, the score floats up 50 units and fades over 1 s. It then destroys
        // itself, about 1.2 s after Start.
        var sq = DOTween.Sequence();
        sq.Insert(0.2f, transform.DOLocalMoveY(transform.localPosition.y + 50,1));
        sq.Insert(0.2f, m_Txt.DOFade(0, 1));
        sq.AppendCallback(showEnd);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void showEnd()
    {
        this.transform.SetParent(null);
        Destroy(this.gameObject);
    }
}
