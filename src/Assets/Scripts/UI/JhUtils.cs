/*
 * Loads sprites for items, skills and monsters through AssetManager by prefixed asset name, and
 * checks text against a resource word list.
 */
using UnityEngine;

public class JhUtils {

 
	/// <summary>
	/// With isWpId false, wpId is mapped to an icon id through AllWuPinIconIds, returning null when
	/// unmapped; with true it is used as the icon id directly.
	/// </summary>
	public static Sprite getWuPiIcon(string wpId,bool isWpId = false){
		if(!isWpId && !UserInfoJH.AllWuPinIconIds.ContainsKey(wpId)){
			return null;
		}
		string id;
		if(isWpId){
			 id = wpId;
		}else{
			 id = UserInfoJH.AllWuPinIconIds[wpId];
		}

		Sprite re = AssetManager.instance.LoadAssetImg ("wupinicon" + id, id);

		return re;
	}

	public static Sprite getSkillIcon(string id){
		Sprite re = AssetManager.instance.LoadAssetImg ("skillicon" + id, id);
		return re;
	}

	public static Sprite getMonseterIcon(string id){
		Sprite re = AssetManager.instance.LoadAssetImg ("monsterhead" + id, id);
		return re;
	}

	public static Sprite getMonseterModel(string id){
		Sprite re = AssetManager.instance.LoadAssetImg ("monstermodel" + id, id);
		return re;
	}
    //检测是否有敏感字
    public static string checkZString(string str) {
        // Reloads the list on each call, then returns a message naming the first listed word found
        // as a substring, or null if none matches.
        UnityEngine.TextAsset ta = Resources.Load<TextAsset>("dirty_words");
        string[] fileData = ta.text.Split('\n');

        for (int i = 0; i < fileData.Length; i++) {
            string dirtyWord = fileData[i].Trim();
            if (dirtyWord.Length < 1) { continue; }
            if (str.IndexOf(dirtyWord) != -1)
            {
                return "操作失败,含有违禁字:" + fileData[i];
            }
        }
        return null;
    }
}
