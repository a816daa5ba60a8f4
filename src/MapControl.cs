/*
 * Drives an adventure map screen. Awake sets up paused looping tweens for the ripple images and
 * the seven land buttons, caches the Adventure level list and loads the saved level-difficulty
 * string. Each OnEnable resumes the ripples, works out the current map from
 * AppGlobal.UM.maoxianLevel, pulses and marks that land, and dims the lands after it. Past level
 * 12, enabling or disabling also posts to the server, whose reply shows or hides exoticImage on
 * one level's button. The difficulty string lives in a slash-separated text file under a server-
 * and user-specific folder; it is checked on read and rewritten when missing or invalid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MapControl : MonoBehaviour {
	public GameObject currentLevParPre;
	/// <summary>
	/// Only the first seven entries are read. Their GameObject names become the keys of mapBtns and
	/// mapBtnAnis, so the names must be distinct or Dictionary.Add throws.
	/// </summary>
	public RectTransform[] lands;

	/// <summary>
	/// Marker instance parented under the current land's first child. It is destroyed on disable
	/// and before each re-creation, so at most one exists.
	/// </summary>
	private GameObject currentLevPar;
	public Transform exoticImage;
	/// <summary>
	/// key: 地图按钮名字，value:地图按钮的Image
	/// </summary>
	Dictionary<string, Image> mapBtns = new Dictionary<string, Image >();
	Dictionary<string, Tween> mapBtnAnis = new Dictionary<string, Tween>();
	List<GameObject> levelList;

	private Transform rippleGroup;
	private void Awake ()
    {
		rippleGroup =  transform.Find ("RippleGroup");
		for (int i = 0; i < rippleGroup.childCount; i++)
		{
			// Each ripple gets a random period, and the fade yoyo runs at half of it, so one fade
			// in and out spans one drift cycle. Both tweens stay paused until OnEnable plays them.
			float ranT = UnityEngine.Random.Range(1.2f, 2f);
			Transform trans = rippleGroup.GetChild(i);
			trans.GetComponent<Image>().DOFade(0,0.01f);
			trans.DOLocalMove(new Vector3(trans.localPosition.x + UnityEngine.Random.Range(-6f,6f),trans.localPosition.y +UnityEngine.Random.Range(5f,10f),0),ranT,false).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Restart);
			trans.DOPause();
			
			trans.GetComponent<Image>().DOFade(1,ranT * 0.5f).SetEase(Ease.OutSine).SetLoops(-1,LoopType.Yoyo);
			trans.GetComponent<Image>().DOPause();
		}
		for (int i = 0; i < 7; i++)
		{
			mapBtns.Add(lands[i].gameObject.name, lands[i].GetComponent<Image>());
			doAni(lands[i].gameObject.name,lands[i]);
		}
		// Indexed by tens of levels in Exotic_resultHandler, so it needs one entry per ten levels
		// with ten children each.
		levelList =GameObject.Find("Window").transform.Find("Adventure").GetComponent<Adventure>().levelList;
		ReadLevelDiffculty();
	}
	void doAni(string name, RectTransform t)
	{
		Tweener tw = t.DOScale(0.95f, 1.3f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		tw.Pause();
		mapBtnAnis.Add(name, tw);
	}

	private void OnDisable()
    {
		if(AppGlobal.UM.maoxianLevel > 12)
        {
			ShowExoticImage();
		}
		if (currentLevPar != null)
		{
			Destroy(currentLevPar);
		}
		for (int i = 0; i < rippleGroup.childCount; i ++)
        {
			rippleGroup.GetChild(i).DOPause();
			rippleGroup.GetChild(i).GetComponent<Image>().DOPause();
		}
	}
	/// <summary>
	/// 根据冒险模式的主要开启关卡，打开下一个地图按钮
	/// </summary>
	void OnEnable ()
    {
		for (int i = 0; i < rippleGroup.childCount; i++)
		{
			rippleGroup.GetChild(i).DOPlay();
			rippleGroup.GetChild(i).GetComponent<Image>().DOPlay();
		}
		// There are ten levels per map: maoxianLevel 1 to 10 gives 1, 11 gives 2, and 75 gives 8,
		// which the next line caps at 7.
		int levelZhong = (AppGlobal.UM.maoxianLevel-1) / 10 + 1;
		Debug.Log("MaoX=" + levelZhong);
		Debug.Log("MX=" + AppGlobal.UM.maoxianLevel);
		levelZhong = Mathf.Min(levelZhong, mapBtns.Count);
		if (currentLevPar != null)
		{
			Destroy(currentLevPar);
		}
		if (AppGlobal.UM.maoxianLevel > 12)
        {
			ShowExoticImage();
		}
		// The loop is 1-based to match getKeyByLevel. Lands before the current one stay white with
		// their pulse paused.
		for (int i = 1; i <= mapBtns.Count; i++)
        {
			string name = getKeyByLevel(i);
			mapBtnAnis[name].Pause();
			Image land = mapBtns[name];
			land.color =  new Color(1f, 1f, 1f);

			//已经到达的地图，亮色
			if (i == levelZhong)
            {
				mapBtnAnis[name].Play();
				currentLevPar = Instantiate(currentLevParPre);
				currentLevPar.transform.SetParent(land.transform.GetChild(0),false);
			}
			//还没到达的地图，暗色，不可交互
			else if (i > levelZhong)
            {
				land.color = new Color(0.35f, 0.35f, 0.35f);
			}
		}
	}
	string getKeyByLevel(int level)
    {
		// Levels above the button count show a message and return "null", which is not a key.
		// Level 0 and other unmatched values return an empty string.
		if(level > mapBtns.Count)
        {
			AppGlobal.UM.messageRect.showMessage("关卡错误！");
            return "null";
        }
		string levelName = string.Empty;
		switch(level)
        {
			case 1: levelName = "luoSenDe";break;
			case 2: levelName = "baiYangGu";break;
			case 3: levelName = "daLaRan";break;
			case 4: levelName = "bianYuan";break;
			case 5: levelName = "heiSe";break;
			case 6: levelName = "hanYu";break;
			case 7: levelName = "chengHai";break;
			default:break;
        }
		return levelName;
    }
	public void ShowExoticImage()
	{
		HtppUtil hu = new HtppUtil ();
		WWWForm form = new WWWForm ();
		hu.resultHandler += new HtppUtil.ResultEvent (Exotic_resultHandler);
		hu.post (AppGlobal.SERVER_IP + ServerAction.getYiYuPos, form);
	}
	private void Exotic_resultHandler (WWW www, JsonData jd) {
		if (www.error != null) {
			
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
		} else {
			
			if (jd == null) {
				Debug.Log ("json空的");
			} else {
				// A state other than "1" or "0" leaves exoticImage as it was.
				if(jd["state"].ToString() == "1" ){
					if(jd["canFignt"].ToString() == "1"){
						int level = int.Parse(jd["level"].ToString());
						exoticImage.gameObject.SetActive(true);
						// Levels are 1-based with ten per list entry: level 23 picks levelList[2],
						// child 2, and level 30 picks levelList[2], child 9.
						exoticImage.SetParent(levelList[level%10 == 0 ? level / 10 - 1 : level / 10].transform.GetChild(level%10 != 0 ? level%10-1 : 9),false);
					}else
					{
						exoticImage.gameObject.SetActive(false);
					}
					return;
				}
				if(jd["state"].ToString() == "0")
                {
					exoticImage.gameObject.SetActive(false);
				}
			}
		}

	}

	private void ReadLevelDiffculty()
    {
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		// Valid file content replaces UserInfoJH.userLevelDiffculty. A missing or invalid file is
		// overwritten with the current in-memory value.
		if (File.Exists(path + "/levelDifficulty.txt"))
		{
			string TmpPath = (path + "/levelDifficulty.txt").Replace('\\', '/');
			string temp = File.ReadAllText(TmpPath, Encoding.UTF8);
			if (JudgeString(temp))
			{
				UserInfoJH.userLevelDiffculty = temp;
			}
            else
			{
				Save();
			}
				
		}
        else
		{
			Save();
		}
			
	}
	private bool JudgeString(string str)
    {
		// The string needs exactly eight slash-separated parts, with each of the first seven being
		// "0", "1" or "2". The eighth is not checked, so "0/1/2/0/0/0/0/" passes with an empty
		// last part.
		string[] arr = str.Split('/');
		if(arr.Length != 8)
			return false;
		for (int i = 0; i < 7; i++)
		{
			if (arr[i] != "0" && arr[i] != "1" && arr[i] != "2")
				return false;
		}
		return true;
	}
	private void Save()
    {
		//存储等级信息
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		if (!File.Exists(path + "/levelDifficulty.txt"))
			File.Create(path + "/levelDifficulty.txt").Close();
		// false opens the writer in overwrite mode, so the file holds only the current string.
		var fs = new StreamWriter(path + "/levelDifficulty.txt", false);//true表示添加
		fs.Write(UserInfoJH.userLevelDiffculty);
		fs.Flush();
		fs.Close();
	}
	/// <summary>
	/// Public way to persist the current in-memory difficulty string.
	/// </summary>
	public void SetString()
    {
		Save();
	}
}
