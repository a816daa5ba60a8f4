/*
 * Validates a registration form, posts the encrypted name and password to the main server and, on
 * success, stores the credentials locally and swaps the register panel for the login panel.
 */
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class Register : MonoBehaviour {

	void Start () {
		
	}

	public UIUtilManager UM;
	public InputField uname;
	public InputField pwd1;
	public InputField pwd2;
	public InputField actCode;
	public GameObject loginGm;
	public GameObject RegGm;
	public LoginInit LI;
	public Login lg;
	void Update () {

	}

	/// <summary>
	/// Checks run in order and stop at the first failure. JhUtils.checkZString returns a message
	/// for bad input or null when it passes, then both password fields must match, then the name
	/// must be 2 to 15 ASCII letters or digits.
	/// </summary>
	public void submit(){
		string unameTemp = JhUtils.checkZString(uname.text);

		if (unameTemp != null) {
			UM.messageRect.showMessage (unameTemp);
			return;
		}
		string pwdTempd = JhUtils.checkZString(pwd1.text);
		if (pwdTempd != null) {
			UM.messageRect.showMessage(pwdTempd);
			return;
		}
		if (pwd1.text != pwd2.text) {
			UM.messageRect.showMessage( "2次密码输入不一致");
			return;
		}

		if (!Regex.IsMatch(uname.text, "^[A-Za-z0-9]{2,15}$")) {
			UM.messageRect.showMessage( "账号只能是字母和数字(2-15位)");
			return;
		}

		// \w also admits underscores and non-ASCII word characters, so this pattern is looser than
		// the name pattern.
		if (!Regex.IsMatch(pwd1.text, "^[\\w]{6,15}$")) {
			UM.messageRect.showMessage( "密码只能是字母或数字(6-15位)");
			return;
		}
		
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		hu.resultHandler += new HtppUtil.ResultEvent (hu_resultHandler);
		WWWForm form = new WWWForm ();
		form.AddField ("uname", JHCodeUtil.Encrypt(uname.text,AppGlobal.RegAndLoginKey));
		form.AddField ("pwd", JHCodeUtil.Encrypt(pwd1.text,AppGlobal.RegAndLoginKey));
		hu.post (AppGlobal.MAIN_SERVER_IP+ServerAction.xingRegister, form);
	}

	private void hu_resultHandler (WWW www, JsonData jd) {
		// The loading indicator is closed first so it does not stay up on a network error or an
		// empty reply.
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
			} else {
				UM.messageRect.showMessage(jd["msg"].ToString());
				// The server msg is shown for any parsed reply. Only state "1" saves uName and pwd
				// to PlayerPrefs, calls Login.OnEnable and switches the panels.
				if(jd["state"].ToString() == "1" ){
					PlayerPrefs.SetString("uName",uname.text);
					PlayerPrefs.SetString("pwd",pwd1.text);
					lg.OnEnable();
					LI.playLodingAudio(false);
					UM.setActiveForAnim(RegGm,false,0,true);
					UM.setActiveForAnim(loginGm,true,0,true);
				}
			}
		}
	}
	/// <summary>
	/// Opens a fixed web page in the external browser.
	/// </summary>
	public void gouMaiCode()
    {
		Application.OpenURL("https://shop.example/item.htm?id=1000001");
	}
    
}
