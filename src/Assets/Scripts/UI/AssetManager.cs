using UnityEngine;

/// <summary>
/// 图片资源：按资源包名和资源id加载（wupinicon、skillicon、monsterhead、monstermodel）
/// </summary>
public class AssetManager {

	public static AssetManager instance = new AssetManager ();

	/// <summary>
	/// 加载图片
	/// </summary>
	/// <param name="name">资源包名，如 wupinicon12，对应 Resources/wupinicon/12</param>
	/// <param name="id">资源id，如 12</param>
	public Sprite LoadAssetImg (string name, string id) {
		string dir = name.Substring (0, name.Length - id.Length).ToLower ();
		return Resources.Load<Sprite> (dir + "/" + id);
	}
}
