/*
 * Shows a capture attempt for one monster: the server call and a fixed shake animation run side by
 * side, and the outcome is shown once both are done. init must run first, because it looks up the
 * ok and close buttons that BeginAnimation hides. buzhuo sends the request through buzhua and
 * starts the animation at once. hasResult and isGetMonster are the state shared between the
 * response handler and the DouDong coroutine; DouDong reads them only after its shakes finish.
 * Both result dialogs call close, which destroys this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LitJson;


public class BuZhuo : MonoBehaviour {
	public Image moModel;
	public Image moModelShadow;
	public Image chained;
	GameObject okBtGo;
	GameObject closeBtGo;
	public GameObject effect;
	bool isGetMonster;
	bool hasResult;
	public AudioClip audioSusseed;
	public AudioClip audioFail;
	string resultMessage = "恭喜你捕抓成功";
	/// <summary>
	/// With null or empty data the panel destroys itself; otherwise it resets the model and shadow
	/// colours, shows both buttons and loads the sprite for the monster's id at native size.
	/// </summary>
	public void init(JsonData moInfo)
	{
		if (moInfo != null && moInfo.Count > 0) {
			okBtGo = transform.Find ("ok").gameObject;
			closeBtGo = transform.Find ("close").gameObject;
			moModel.color = new Color (1, 1, 1, 1);
			// Only the shadow is made translucent, at alpha 80 out of 255.
			moModelShadow.color = new Color (1, 1, 1, 80.0f / 255.0f);
			okBtGo.SetActive (true);
			closeBtGo.SetActive (true);
			moModel.overrideSprite = JhUtils.getMonseterModel (moInfo ["id"].ToString());
			moModel.SetNativeSize ();
			RectTransform rfs = moModelShadow.GetComponent<RectTransform> ();
			// Puts the shadow at the model's bottom edge. For example, a model at y 0 that is 200
			// high gives a shadow at y -100, as wide as the model and 30 high.
			moModelShadow.transform.localPosition = new Vector3 (0,moModel.transform.localPosition.y-(moModel.rectTransform.sizeDelta.y/2f),0);
			rfs.sizeDelta = new Vector2 (moModel.rectTransform.sizeDelta.x,30);
		} else {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// 捕抓你正在操作的这个怪物，首先检查你是否有灵魂锁链，如果有的话会询问你是否使用
	/// </summary>
	public void buzhuo()
	{
		// If any inventory entry has wpId "2000", the player chooses in a dialog and the request
		// is sent with isdj "1" or "0". Both choices also start the animation, and the return
		// stops the no-item path below from running as well.
		foreach (var item in UserInfoJH.userWupinList.Values) {
			if (item.wpId == "2000") {
				AppGlobal.UM.dialogisOK.openDialog("是否使用一个灵魂锁链(提升捕捉成功率)", "使用", "不使用", () => {
					buzhua("1");
					BeginAnimation();
				}, () => {
					buzhua("0");
					BeginAnimation();
				});
				return;
			}
		}
		buzhua ("0");
		BeginAnimation ();
	}
	void buzhua(string isdj)
	{
		// Cleared before each request so that DouDong waits for this response and not for an
		// earlier one.
		hasResult = false;
		AppGlobal.UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("isdj", JHCodeUtil.Encrypt (isdj, AppGlobal.MMKey));
		hu.resultHandler+=maichu_resultHandler;
		hu.post (AppGlobal.SERVER_IP+ServerAction.buZhuaMons,wf);
	}
	void maichu_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		hasResult = true;
		if (www.error != null) {
			resultMessage = "服务器连接失败,请检查网络";
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			resultMessage = "服务器连接失败,请检查网络";
			Debug.Log ("json空的");
			return;
		}
		// A positive state means the server used up an item, so one unit of rmusWpId is removed
		// locally. Only state 2 adds newMos to the owned monsters and marks the capture as a
		// success.
		int state=JHJsonUtils.optionInt(jd,"state");
		resultMessage = jd ["msg"].ToString ();
		if (state>0) {
			JHDataTools.removeUserWuPin (jd ["rmusWpId"].ToString (), 1);
		}
		if (state==2) {
			Monsters mo=JHDataTools.getMonster(jd["newMos"]);
			UserInfoJH.userMonsters.Add (mo.userMoId, mo);
			isGetMonster = true;
		} else {
			isGetMonster = false;
		}
	}
	void BeginAnimation()
	{
		// The buttons are hidden so that a second attempt can't start while this one is animating.
		okBtGo.SetActive (false);
		closeBtGo.SetActive (false);
		chained.DOColor (new Color (1,1,1,1),1.0f);
		chained.transform.DOScale (0.5f,1.0f);
		chained.transform.DOLocalMoveY (-28f ,1.0f);
		StartCoroutine (DouDong());
	}
	IEnumerator DouDong()
	{
		// Runs three shakes, for i equal to 0, 1 and 2. Each one waits 1.2 s and then moves the
		// model and shadow to +8, -8, +8 and back to 0, so the animation takes at least about 4.1
		// s.
		for (int i = 0; i <= 2; i++) {
			yield return new WaitForSeconds (1.2f);
			moModel.transform.DOLocalMoveX (8,0.03f);
			moModelShadow.transform.DOLocalMoveX (8,0.03f);
			yield return new WaitForSeconds (0.03f);
			moModel.transform.DOLocalMoveX (-8,0.07f);
			moModelShadow.transform.DOLocalMoveX (-8,0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (8,0.07f);
			moModelShadow.transform.DOLocalMoveX (8,0.07f);
			yield return new WaitForSeconds (0.07f);
			moModel.transform.DOLocalMoveX (0,0.07f);
			moModelShadow.transform.DOLocalMoveX (0,0.07f);
		}
		// If the response arrives late, the result waits here one frame at a time.
		while (!hasResult) {
			yield return null;
		}
		if (!isGetMonster) {
			StartCoroutine (GetAwake());
		} else {
			yield return new WaitForSeconds (1.5f);
			AppGlobal.UM.messageRect.showMessage (resultMessage);
			AppGlobal.UM.dialogisOK.openDialog ("恭喜你捕抓成功", "确定", "取消",new DialogisOK.DialogDelegate(close) , new DialogisOK.DialogDelegate(close) );
			AppGlobal.UM.playAudio (audioSusseed,false);
		}
	}
	//别抓了，我要自由了！！！！！！！啊~~~~~~啊~~~~~
	IEnumerator GetAwake()
	{
		yield return new WaitForSeconds (0.3f);
		// The monster jumps up and to the right while the chain moves left. It then drops back to
		// y 13, slides out to x 350 and fades to zero alpha. The failure dialog and sound follow.
		moModel.transform.DOLocalMoveX (90,1f);
		moModel.transform.DOLocalMoveY (110,0.5f);
		moModelShadow.transform.DOLocalMoveX (90,1);
		chained.transform.DOLocalMoveX (-110,1);
		effect.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		moModel.transform.DOLocalMoveY (13,0.5f);
		yield return new WaitForSeconds (0.5f);
		moModel.transform.DOLocalMoveX (350,1f);
		moModelShadow.transform.DOLocalMoveX (350,1f);
		moModel.DOColor (new Color(1,1,1,0),1.0f);
		moModelShadow.GetComponent<Image>().DOColor (new Color(1,1,1,0),1.0f);
		yield return new WaitForSeconds (1.0f);
		effect.SetActive (false);
		AppGlobal.UM.dialogisOK.openDialog (resultMessage,"确定","取消",new DialogisOK.DialogDelegate(close) , new DialogisOK.DialogDelegate(close) );
		AppGlobal.UM.playAudio (audioFail,false);
	}
	public void close()
	{
		Destroy (gameObject);
	}
}
