using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score popup rises and fades, then removes itself.
/// </summary>
public class TextEffAnimation : MonoBehaviour
{
    public void startMove()
    {
        Sequence sq = DOTween.Sequence();
        sq.Insert(0f, transform.DOLocalMoveY(transform.localPosition.y + 40, 0.8f));
        sq.Insert(0f, GetComponentInChildren<Text>().DOFade(0, 0.8f));
        sq.AppendCallback(() =>
        {
            transform.SetParent(null);
            Destroy(gameObject);
        });
    }
}
