/*
 * Sends form POSTs as coroutines run by AppGlobal.UM, signs each body with the session token, and
 * parses the JSON reply. A reply with state -1 sends the player back to the loading scene and
 * skips the callback. Otherwise any achievements in the reply are shown before resultHandler
 * receives the response. post sets the isResult flag to true, and the flag is read when the reply
 * arrives.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HtppUtil
{
    private bool isResult;
    /// <summary>
    /// Each hash byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so the result is
    /// always 32 characters.
    /// </summary>
    public static string md5(string s)
    {
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
        bytes = md5.ComputeHash(bytes);
        md5.Clear();       
        string ret = "";
        for (int i = 0; i < bytes.Length; i++)
        {
            ret += System.Convert.ToString(bytes[i], 16).PadLeft(2, '0');
        }
        return ret.PadLeft(32, '0');
    }

    public HtppUtil()
    {

    }
    public delegate void ResultEvent(WWW www, JsonData jd);
    public event ResultEvent resultHandler;
    private IEnumerator posthandler(WWWForm wf, string url)
    {
        
        Dictionary<string, string> head = new Dictionary<string, string>();
        head.Add("Content-Type", "application/x-www-form-urlencoded");
        head.Add("Cookie", AppGlobal.COOKIE);
        // The incremented counter keeps signId distinct between requests made within the same
        // timestamp.
        AppGlobal.key++;
        String  strkey = DateTime.Now.ToString("yy-mm-dd-hh-mm-ss" )+ AppGlobal.key;
        wf.AddField("signId", strkey);
        wf.AddField("reqId", AppGlobal.USER_ID);
        // The signature covers signId and reqId, added above, but not sign itself, which is only
        // appended after hashing.
        String str = System.Text.Encoding.UTF8.GetString(wf.data);
        str = WWW.UnEscapeURL(str);
        // 密文 = MD5（请求参数串的MD5值 ＋ token）
        string m5 = HtppUtil.md5(str + AppGlobal.TokenKey);
        
        if( AppGlobal.USER_ID != "0" )
            wf.AddField("sign",m5);
        
        WWW www = new WWW(url, wf.data,head);
        yield return www;
        Debug.Log(www.url + ": " + www.text);
        JsonData jd = JHJsonUtils.getJson(www.text);
        // A reply without state gets state "0" added, so callbacks can always read it. The
        // callback still runs when the request failed or the body did not parse, and then jd may
        // be null.
        if (www.error == null && jd != null)
        {
            if (((IDictionary)jd).Contains("state"))
            {
                if (jd["state"].ToString() == "-1")
                {
                    //-1表示在别处登录，或者登录超时
                    AppGlobal.ErrorInfo = "登录超时|账号在其他地方登录";
                    SceneManager.LoadScene("loading");
                    isResult = false;
                }
            }
            else
            {
                ((IDictionary)jd).Add("state", "0");
            }
        }
        if (resultHandler != null && isResult)
        {
            JsonData chengJiuJh = JHJsonUtils.optionJson(jd, "chengJiuJh");
            //有成就
            if (chengJiuJh != null && chengJiuJh.Count > 0)
            {

                AppGlobal.UM.ShowTipsHas(AppGlobal.UM.newChengJiuImg.transform, new Vector3(50.4f, 4.5f, 0f), new Vector3(0.9f,0.9f, 1f));
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_Hint, false);
                AppGlobal.UM.chengJiuDg.addChengJiuDg(chengJiuJh);
            }
            resultHandler(www, jd);
        }
    }

    public void post(string url, WWWForm wf)
    {
        isResult = true;
        AppGlobal.UM.StartCoroutine(posthandler(wf, url));
    }
}
