/*
 * Builds the opening-event panel. When enabled at level 3 or above, it requests the event list
 * from the server and creates one button per event plus two fixed buttons. Each event button shows
 * either the event's text or a downloaded image in the info area. Downloaded images are cached in
 * AppGlobal.UM.openActivitiesImageDic, keyed by URL. isLogin decides whether closing through
 * DestoryGm also opens the sign-in dialog, and both fixed buttons clear it before closing.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开服活动控制脚本
/// </summary>
public class openServiceActivities : MonoBehaviour
{

    public Text Info;
    public RawImage InfoImage;
    public Button activitiesBt;
    public Transform btParent;


    //判断是否是登陆
    public bool isLogin;


    private void OnEnable()
    {
        // The level label's text is parsed as a number. Below 3, the panel removes itself instead
        // of loading.
        if (int.Parse(AppGlobal.UM.level.text) < 3)
        {
            AppGlobal.UM.messageRect.showMessage("食物链达到3段开启精彩活动！");
            Destroy(gameObject);
            return;
        }
        Info.text = "";
        GetActivitiesMessage();
    }

    //获取开服活动的基本信息
    void GetActivitiesMessage()
    {
        HtppUtil htu = new HtppUtil();
        htu.resultHandler += activityMsg_resultHandler;
        WWWForm www = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        htu.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuAllInfo, www);
    }

   

    void activityMsg_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() == "1")
        {       
            JsonData jd2 = jd["data"];
            // Each entry supplies title, content and url. A url of "-1" marks a text-only entry.
            for (int i = 0; i < jd2.Count; i++)
            {
                JsonData jd3 = jd2[i];
                string title = JHJsonUtils.optionString(jd3, "title");
                string content = JHJsonUtils.optionString(jd3, "content");
                string url = JHJsonUtils.optionString(jd3, "url");

                Button bt = Instantiate(activitiesBt);
                bt.transform.SetParent(btParent, false);
                bt.transform.GetChild(0).GetComponent<Text>().text = title;
                if(url != "-1")
                {
                    // url and content are declared inside the loop, so each button's lambda keeps
                    // its own entry's values.
                    bt.onClick.AddListener(() =>
                    {
                        Info.transform.parent.gameObject.SetActive(false);
                        InfoImage.transform.parent.gameObject.SetActive(true);
                        InfoImage.material.mainTexture = null;
                        StartCoroutine(loadImage(url));
                    });
                }
                else
                {
                    bt.onClick.AddListener(() =>
                    {
                        InfoImage.transform.parent.gameObject.SetActive(false);
                        Info.transform.parent.gameObject.SetActive(true);
                        Info.text = content;
                    });
                }            
                // Clicking the first button in code shows the first entry when the panel opens.
                if (i == 0)
                {
                    bt.onClick.Invoke();
                }
            }


            //添加开服礼包
             Button bt1 = Instantiate(activitiesBt);
            bt1.transform.SetParent(btParent, false);
            bt1.transform.GetChild(0).GetComponent<Text>().text = "开服礼包";
            // Clears isLogin so that closing via OpenLiBao does not also open the sign-in dialog.
            bt1.onClick.AddListener(() =>
            {
                isLogin = false;
                OpenLiBao();
            });

            Button bt2 = Instantiate(activitiesBt);
            bt2.transform.SetParent(btParent, false);
            bt2.transform.GetChild(0).GetComponent<Text>().text = "福利活动";
            bt2.onClick.AddListener(() =>
            {
                isLogin = false;
                // Opens the welfare panel found by its scene path, then closes this panel.
                GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
                DestoryGm();
            });


        }
       
      
    }


    /// <summary>
    /// A cached texture is used directly. Otherwise the image is downloaded and cached, and on
    /// error the view falls back to the empty text area and stops before resizing.
    /// </summary>
    IEnumerator loadImage(string url)
    {
        if (AppGlobal.UM.openActivitiesImageDic.ContainsKey(url))
        {
            InfoImage.texture = AppGlobal.UM.openActivitiesImageDic[url];
        }
        else
        {
           WWW myWWW = new WWW(url);
            yield return myWWW;
            if(myWWW.error == null)
            {
                AppGlobal.UM.openActivitiesImageDic[url] = myWWW.texture;
                InfoImage.texture = myWWW.texture;
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage("图片下载失败！");
                InfoImage.transform.parent.gameObject.SetActive(false);
                Info.transform.parent.gameObject.SetActive(true);
                Info.text = "";
                yield break;
            }
           
        }
        InfoImage.SetNativeSize();
        // Scales to a width of 760 while keeping the aspect ratio, with float division because
        // sizeDelta.x is a float. A native 380×200 image becomes 760×400.
        InfoImage.rectTransform.sizeDelta = new Vector2(760, InfoImage.rectTransform.sizeDelta.y * (760 / InfoImage.rectTransform.sizeDelta.x));
        
    }

   


    /// <summary>
    /// When isLogin is true, the sign-in dialog is spawned under Window/dialog and opened with true
    /// before this panel is destroyed.
    /// </summary>
    public void DestoryGm()
    {
       if(isLogin == true)
        {
            SignSystem gm = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
            gm.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            gm.openSign(true);
        }
        AppGlobal.UM.destroyGm(gameObject);
    }


    void OpenLiBao()
    {
        // The opening-gift sign-in dialog is loaded from Resources and opened with false. The
        // panel then closes through DestoryGm, where isLogin is already false.
        KaiFuSignSys gm = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
        gm.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        gm.openSign(false);
        DestoryGm();
    }

}
