/*
 * Runs the friend-adding panel. When enabled it checks the level shown in UM.level: below 19 it
 * shows a message and closes itself, otherwise init requests recommendations and fills the
 * tJFriends slots. A player is added by typed nickname or by a recommended slot through addTJ;
 * both post the encrypted nickname. On state "1" the panel reloads recommendations, adds a view
 * through FC and marks the entry in UserInfoJH.friends. When the level text is "19" and haveYinDao
 * is set, both response handlers register newPlayerGuide click steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddFriend : MonoBehaviour
{
    public InputField nickNameTxt;
    public UIUtilManager UM;
    public FirendsControls FC;
    public Text tJTitle;
    public List<FirendItem> tJFriends = new List<FirendItem>();
    /// <summary>
    /// When true at level "19", the response handlers hook guide steps; it is cleared once the
    /// follow-up guide step after adding is registered.
    /// </summary>
    public bool haveYinDao = false;
    /// <summary> 添加好友 </summary>
    public void addFriend()
    {
        // Trimming first turns a whitespace-only entry into an empty one, which the length check
        // then rejects.
        nickNameTxt.text = nickNameTxt.text.Trim();
        addFriendForNcikName(nickNameTxt.text);
    }
    public void addFriendForNcikName(string nickName)
    {
        Debug.Log(nickName + "----");
        if (nickName.Length < 1)
        {
            UM.messageRect.showMessage("请输入好友昵称");
            return;
        }
        // The name is written back because hu_resultHandler reads nickNameTxt.text as the new
        // friend's nickname, which matters when the call comes from addTJ.
        nickNameTxt.text = nickName;
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm fr = new WWWForm();
        fr.AddField("nickName", JHCodeUtil.Encrypt(nickName, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.addFirend, fr);

    }
    void hu_resultHandler(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
        // Network errors only close the loader here, with no message to the player.
        if (www.error != null)
        {
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whatever the state.
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() == "1")
        {
            // On success the recommendations are reloaded, which starts another request and
            // loader.
            init();
            FC.addFirendView(jd["fuid"].ToString(), nickNameTxt.text, jd["headGid"].ToString(), jd["level"].ToString(), jd["vipLevel"].ToString(), true);
            // Relies on fuid already being a key in UserInfoJH.friends at this point.
            UserInfoJH.friends[jd["fuid"].ToString()].isFriend = true;
            if (UM.level.text == "19" && haveYinDao)
            {
                gameObject.SetActive(false);
                if (UserInfoJH.friends.Count > 0)
                {
                    haveYinDao = false;
                    // The action is declared as null first so the lambda can pass itself to
                    // clearClick3 and unregister after one click.
                    UnityEngine.Events.UnityAction action = null;
                    action = () =>
                    {
                        AppGlobal.UM.newPlayerGuide.clearClick3(action);
                        AppGlobal.UM.newPlayerGuide.goTochallengeClick(FC);
                    };
                    // The guide targets the head button of firendItParent's second child.
                    AppGlobal.UM.newPlayerGuide.addEvent3(FC.firendItParent.GetChild(1).GetComponent<FirendItem>().headImg, action, 0);
                }
            }
        }
    }

    void OnEnable()
    {
        // int.Parse throws if the level text is not a number; a value such as "18" closes the
        // panel before any request is sent.
        if (int.Parse(UM.level.text) < 19)
        {
            UM.messageRect.showMessage("开启好友功能需要食物链达到19段，快去提升食物链吧！");
            gameObject.SetActive(false);
            return;
        }
        init();
    }
    void init()
    {
        // All slots are hidden first, so slots beyond the new result count stay hidden.
        foreach (FirendItem fi in tJFriends)
        {
            fi.gameObject.SetActive(false);
        }
        UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm fr = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler2);
        http.post(AppGlobal.SERVER_IP + "jhd/index.php/Chat/getTJFriendsTwo", fr);
    }

    void hu_resultHandler2(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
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
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(JHJsonUtils.optionString(jd, "msg"));
            return;
        }
        int num = jd["data"].Count;
        // The count is clamped to the number of slots: 8 results and 5 slots fill 5, and 0 results
        // shows the empty title.
        num = Mathf.Min(tJFriends.Count, num);
        if (num <= 0)
        {
            tJTitle.text = "暂无合适推荐的好友！";
            if (AppGlobal.UM.level.text == "19")
            {
                var newPlayer = GameObject.Find("Window").transform.Find("newPlayer");
                newPlayer.gameObject.SetActive(false);
            }
            return;
        }
        for (int i = 0; i < num; i++)
        {

            LitJson.JsonData j = jd["data"][i];
            tJFriends[i].gameObject.SetActive(true);
            string headGid = JHJsonUtils.optionString(j, "headGid");
            string nickName = JHJsonUtils.optionString(j, "nickName");
            string level = JHJsonUtils.optionString(j, "level");
            string vipLevel = JHJsonUtils.optionString(j, "vipLevel");
            tJFriends[i].transform.Find("head").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(headGid);
            tJFriends[i].nickName.text = nickName;
            tJFriends[i].lv.text = level;
            tJFriends[i].vipIt.gameObject.SetActive(false);
            // Slots are reused, so the VIP label is hidden first and only shown when vipLevel is
            // not "0".
            if (vipLevel != "0")
            {
                tJFriends[i].vipIt.text = "vip" + vipLevel;
                tJFriends[i].vipIt.gameObject.SetActive(true);
            }
        }
        if (UM.level.text == "19" && haveYinDao)
        {
            UnityEngine.Events.UnityAction action = null;
            action = () =>
            {
                AppGlobal.UM.newPlayerGuide.clearClick3(action);
            };
            // Points the guide at the first slot's add button; the action only unregisters itself.
            AppGlobal.UM.newPlayerGuide.addEvent3(tJFriends[0].transform.Find("Button").GetComponent<Button>(),action,0.32f);
        }
    }

    /// <summary>
    /// Sends the nickname currently shown in the slot at that index of tJFriends.
    /// </summary>
    public void addTJ(int index)
    {
        addFriendForNcikName(tJFriends[index].nickName.text);
    }

}
