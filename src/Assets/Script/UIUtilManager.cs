/*
 * Acts as the scene-wide UI hub: it holds references to dialogs, text fields and audio sources,
 * and registers itself as AppGlobal.UM on Awake so other code can reach it. Panels open and close
 * through setActiveForAnim, which runs a coroutine that plays a sound, fires the Animator trigger
 * "open" or "close", and toggles activity. Spawned prefabs are parented to the transform set
 * through setParent. Destroyed objects are first closed, then freed half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

public class UIUtilManager : MonoBehaviour
{

	public CanMonsterInfo canMonsterInfo;
    public DiamondExchangeUICtrl diamondExchangeUICtrl;
    public WPJiangLi wuPinJLDig;
    public JhSetting JS;
    public ChengJiuDg chengJiuDg;
	public ShowGameObject showGmScritp;
	public CloseGameObject closeGmScritp;
	public DialogisOK dialogisOK;
	public PKControl PC;
	public Talk TK;
	public SeeUserInfo SUI;
	public BaoXiang baoXiang;
	public GameObject newChengJiuImg;
    public NewPlayerGuide newPlayerGuide;
    public ZhuangBeiDes zhuangBeiDes;

	public Transform newPlayerView;
	public RectTransform selectTf;


	public AudioSource audioSource;
	public AudioSource bgAudioSource;
	public AudioManager audioManager;
	public LodingUtil loding;
	public MessageRect messageRect;

	public Text zuanShi;
	public Text nickName;
	public Text jinBi;
	public Text level;
	public Image headImg;

	public GameObject pingBi;
	public GameObject animPingBi;

	public Sprite defaultSkIcon;
	public List<string>  pkEftList = new List<string> ();
	public string maxShangZhen;
    [HideInInspector]
    public int chongzhiRMB;
    [HideInInspector]
	public int vipLevel;
	public Text tiliTxt;
	public Text vipText;

	public Dictionary<string ,Texture > openActivitiesImageDic = new Dictionary<string, Texture> ();

	public string blId = "0";
	[HideInInspector]
	private string headId = "0";
	/// <summary>
	/// The setter also refreshes the header icon, so assign through the property instead of the
	/// field.
	/// </summary>
	public string HeadId {
		set {
			headId = value;
			headImg.overrideSprite = JhUtils.getMonseterIcon (headId);
		}
		get {
			return headId;
		}
	}
	public string mingWang = "0";
	public string jinState = "0|";
	private string tiLi = "0";
	public string TiLi {
		get { return tiLi; }
		set {
			tiLi = value;
			// This reads maxTiLi at the moment of assignment, so set maxTiLi first. With maxTiLi
			// "100", TiLi = "30" shows "30/100".
			tiliTxt.text = tiLi + "/" + maxTiLi;
		}
	}
	public string maxTiLi = "0";
	public string _selfChenHao = string.Empty;

    [HideInInspector]
	public int maoxianLevel = 1;

	private Transform parentGgInsence;
	public Transform tipsHas;



	void Awake ()
	{
        //帧率修改 降低耗电
        Application.targetFrameRate =  30;
        UserInfoJH.addSkillCanShu ();
        UserInfoJH.restart ();

		// This assignment comes before JS.init, so init can already reach this manager through
		// AppGlobal.UM.
		AppGlobal.UM = this;
		JS.init ();

		// The saved "canAudio" preference overrides the default only when it has been stored. A
		// value of 0 disables both sources, and then every play method returns early.
		if (PlayerPrefs.HasKey ("canAudio")) {
			AppSetting.AUDIO_IS_OPEN = PlayerPrefs.GetInt ("canAudio");
		} 
		if (AppSetting.AUDIO_IS_OPEN == 0) {
			audioSource.enabled = false;
			bgAudioSource.enabled = false;
		}
	}

	public void playBackMusic (AudioClip bgMusic, float volume = 1)
	{
		// The clip is stored even while music is disabled, so the assignment is kept.
		bgAudioSource.clip = bgMusic;
		if (!bgAudioSource.enabled) {
			return;
		}
		bgAudioSource.Stop ();
		bgAudioSource.Play ();
		bgAudioSource.volume = volume;
	}

	public void playAudio (AudioClip ap, bool isStop = false)
	{
		if (!audioSource.enabled) {
			return;
		}
		// Passing isStop cuts off one-shots that are still playing before the new one starts.
		if (isStop) {
			audioSource.Stop ();
		} 
		audioSource.PlayOneShot (ap);
	}

	public void playBtClickAudio (string type = "click")
	{
		// Any type other than "hint" or "ding" falls back to the open sound.
		AudioClip ap = audioManager.b_OPEN;
		if (type == "hint") {
			ap = audioManager.b_Hint;
		}
		if (type == "ding") {
			ap = audioManager.b_ding;
		}
		playAudio (ap);
	}

	public void exitGm ()
	{
		JhSDKUtils.exit ();
	}

	///Anim
	public  void setActiveForAnim (GameObject gm, bool b = true, float delay = 0, bool isAudio = true)
	{
		// The coroutine runs on this manager and not on gm, so it keeps going after gm is
		// deactivated.
		StartCoroutine (WaitAndPrint (delay, gm, b, isAudio));
	}

	private void closePb ()
	{
		animPingBi.SetActive (false);
	}

	IEnumerator WaitAndPrint (float waitTime, GameObject gm, bool b, bool isAudio)
	{
		yield return new WaitForSeconds (waitTime);
		// animPingBi stays active for 0.2 s on each open or close, through Invoke of closePb.
		animPingBi.SetActive (true);
		Invoke ("closePb", 0.2f);
		Animator anim = gm.GetComponent<Animator >();
		if (anim != null) {

			if (b) {
				// The object is activated before the trigger is set, because an Animator on an
				// inactive object does not play.
				gm.SetActive (b);
				if (isAudio) {
					playAudio (audioManager.b_OPEN);
				}

				anim.SetTrigger ("open");
			} else {
				// Closing an already inactive object does nothing: no sound and no trigger.
				if (gm.activeSelf) {
					if (isAudio) {
						playAudio (audioManager.b_CLOSE);
					}
					
					anim.SetTrigger ("close");
					// Deactivation waits 0.2 s so the close animation can play first.
					yield return new WaitForSeconds (0.2f);
					gm.SetActive (b);
				}
			}
		} else {
			if (isAudio) {
				if (b) {
					playAudio (audioManager.b_OPEN);
				} else {
					playAudio (audioManager.b_CLOSE);					
				}
			}
			gm.SetActive (b);		
		}
	}

	public void setParent (Transform pt)
	{
		this.parentGgInsence = pt;
	}

	public void instenceGm (string path)
	{
		// This needs an earlier setParent call. SetParent with false keeps the prefab's local
		// layout under that parent.
		GameObject obj = Instantiate (Resources.Load<GameObject> (path));
		obj.transform.SetParent (parentGgInsence, false);
	}

	public void destroyGm (GameObject gm)
	{
		AppGlobal.UM.closeGmScritp.closeGM (gm);
		StartCoroutine (dojhDestroy (gm));
	}

	IEnumerator dojhDestroy (GameObject gm)
	{
		// The 0.5 s delay gives closeGM time to finish before Destroy. Unloading assets and
		// forcing a collection then frees what the object used.
		yield return new WaitForSeconds (0.5f);
		Destroy (gm);
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}

	IEnumerator waitDo (UnityAction evt, float t)
	{
		yield return new WaitForSeconds (t);
		evt ();
	}

	public  void ShowTipsHas (Transform parent, Vector3 pac, Vector3 scale)
	{
		// Unity names instances with a "(Clone)" suffix, so this check prevents duplicates only
		// when the tipsHas object is itself named "tipsHas".
		if (parent.Find ("tipsHas(Clone)") == null) {
			Transform tipsQiu = Instantiate (tipsHas);
			tipsQiu.SetParent (parent, false);
			tipsQiu.localPosition = pac;
			tipsQiu.localScale = scale;
		}
	}

	public  void DestoryTipsHas (Transform parent)
	{
		if (parent.Find ("tipsHas(Clone)") != null) {
			Destroy (parent.Find ("tipsHas(Clone)").gameObject);
		}
	}
}
