/*
 * Shows another player's profile panel. showUsInfo opens the panel with a loading spinner and
 * posts the encrypted user id to the server. canUsInfo_resultHandler then fills the head icon,
 * texts and title from the reply, or hides the panel on a network error, empty reply or failed
 * state. The add-friend button shows unless a friend with the same nickname is already listed, and
 * addFriend passes the shown nickname to the AddFriend component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeeUserInfo : MonoBehaviour
{
    public Text vipTxt;
    public Text jinjichangTxt;
    public Text lvTxt;
    public Text buluoTxt;
    public Text mingWangTxt;
    public Text maoxianTxt;
    public Text tujianTxt;
    public Text nickNameTxt;
    public Text chengJiuTxt;
    public Text chengHaoTxt;
    public Image headImg;
    public AddFriend af;
    public GameObject addFBt;


    public void showUsInfo(string suid) {
		this.gameObject.SetActive (true);
		AppGlobal.UM.loding.showLoding ();
		HtppUtil.ResultEvent resultHandler = canUsInfo_resultHandler;
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm wf =new WWWForm();
		// The id is encrypted with the shared key before it is sent as the suid form field.
		wf.AddField ("suid",JHCodeUtil.Encrypt(suid,AppGlobal.MMKey));
		httpUtil.resultHandler+= resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.canUsInfo,wf);
	}

	private void canUsInfo_resultHandler (WWW www, LitJson.JsonData jd) {
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			this.gameObject.SetActive(false);
			return;
		}
		if(jd==null){
			this.gameObject.SetActive(false);
			Debug.Log("json空的");
			return;
		}
        
        // A state of "1" means success; any other value shows the server's msg and closes the
        // panel.
        if (jd["state"].ToString() == "1") {
			LitJson.JsonData userJC=jd["usInfo"];
            headImg.overrideSprite = JhUtils.getMonseterIcon(userJC["headGid"].ToString());
			vipTxt.text="VIP "+userJC["vipLevel"];
			lvTxt.text="食物链:"+userJC["level"];
			if(userJC["blName"]!=null){
				// zhiweiLv is parsed and used as an index into InBuLuo.zhiweiLevel, so it must lie
				// inside that array.
				buluoTxt.text="部落:" + userJC["blName"] + "(" + InBuLuo.zhiweiLevel[ int.Parse(userJC["zhiweiLv"].ToString()) ] + ")";
			}
			else{
				buluoTxt.text="部落:暂无";
			}
			
			chengJiuTxt.text="成就点:"+userJC["chengJiu"];
			mingWangTxt.text="名望:"+userJC["mingWang"];
			maoxianTxt.text="冒险:"+userJC["maoxianlevel"];
			tujianTxt.text="图鉴数:"+userJC["tjCt"];
			nickNameTxt.text=userJC["nickName"].ToString();
			jinjichangTxt.text="竞技场:"+userJC["paiMin"].ToString();
			addFBt.SetActive(true);
			// Friends are matched by nickname only, so the button hides for any friend whose name
			// equals the shown one.
			foreach (FriendInfo friend in UserInfoJH.friends.Values)
			{
				if(friend.nickName==nickNameTxt.text){
					addFBt.SetActive(false);
					break;
				}
			}

            //称号信息
            LitJson.JsonData jdArray = jd["data"];
            // The title row starts hidden and is shown only when data has at least one entry,
            // whose name field is used.
            chengHaoTxt.transform.parent.gameObject.SetActive(false);
            if (jdArray.Count>0)
            {
                chengHaoTxt.transform.parent.gameObject.SetActive(true);
                chengHaoTxt.text = JHJsonUtils.optionString(jdArray[0],"name");   
            }
		}
		else{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			this.gameObject.SetActive(false);
		}
	}

    public void addFriend() {
        af.FC.gameObject.SetActive(true);
        af.FC.gameObject.SetActive(false);
        af.addFriendForNcikName(nickNameTxt.text);   
    }
}
