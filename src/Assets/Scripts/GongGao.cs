/*
 * Shows the login notices. initNotice clears the old items, opens the panel and adds one button
 * per entry of jd with that entry's title; clicking a button shows its content. close resumes the
 * loading audio on the LoginInit passed to initNotice and hides the panel, so initNotice must run
 * before close.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
public class GongGao : MonoBehaviour
{
    public Button gonggaoItem;
    public Transform temParent;
    public Text gonggaoTxt;
    public UIUtilManager UM;
    private LoginInit Li;

    public void close()
    {
        Li.playLodingAudio(true);
        gameObject.SetActive(false);
    }

    public void initNotice(JsonData jd,LoginInit li)
    {
        Li = li;
        for (int i = 0; i < temParent.childCount; i++)
        {
            Destroy(temParent.GetChild(i).gameObject);
        }
        UM.setActiveForAnim(gameObject, true, 0.1f, true);
        for (int i = 0; i < jd.Count; i++)
        {
            Button tempBt = Instantiate(gonggaoItem);
            tempBt.transform.SetParent(temParent, false);
            // Each new item goes to the top, so the list shows jd in reverse order with the last
            // entry first.
            tempBt.transform.SetAsFirstSibling();
            Text tempTx = tempBt.transform.Find("Text").GetComponent<Text>();
            tempTx.text = jd[i]["title"].ToString();
            string gc = jd[i]["content"].ToString();
            // Turns literal backslash-n pairs in the content into real line breaks.
            gc =  gc.Replace("\\n","\n");
            // The last entry, which sits at the top of the list, is the one shown by default.
            if (i == jd.Count - 1)
            {
                gonggaoTxt.text = gc;
            }
            tempBt.onClick.AddListener(delegate
            {
                gonggaoTxt.text = gc;
            }); 


        }
    }
}
