/*
 * Invisible fades an enemy, its sibling Shadow image and its HP bar to transparent over 0.5 s, and
 * Show fades them back in. Show restores a white sprite, a black shadow at 100/255 alpha and a
 * green bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TK_InvisibleEnemy : MonoBehaviour
{
    private Image ownImage;
    private Image ownImageShadow;
    public Image HpSliderImage;
    private void Awake()
    {
        ownImage = GetComponent<Image>();
        ownImageShadow = transform.parent.Find("Shadow").GetComponent<Image>();
    }

    public void Invisible() {

    ownImage.DOColor(new Color(1,1,1,0),0.5f);
    ownImageShadow.DOColor(new Color(0, 0, 0, 0), 0.5f);
    HpSliderImage.DOColor(new Color(0, 0, 0, 0), 0.5f);
    }
    public void Show()
    {

        ownImage.DOColor(new Color(1, 1, 1, 1), 0.5f);
        ownImageShadow.DOColor(new Color(0, 0, 0, 100/255f), 0.5f);
        HpSliderImage.DOColor(new Color(0, 137f/255f, 7f / 255f, 1), 0.5f);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
