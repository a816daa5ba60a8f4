/*
 * Picker opened by Backpacks for one item: openSelect stores the item key and sets the title by
 * mode. click posts a use request with the chosen index, and the reply goes to
 * Backpacks.hu_resultHandler.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectShuLianDu: MonoBehaviour
{
	public Backpacks BK;

	public Text titleTxt;

	public UIUtilManager UM;

	private string currentUsWpId;

	public void openSelect(string userWpId, int type = 0)
	{
		if (type == 0)
		{
			this.titleTxt.text = "选择你需要增加熟练度的种族";
		}
		else
		{
			this.titleTxt.text = "请选择您部落的新的种族";
		}
		this.currentUsWpId = userWpId;
		this.UM.setActiveForAnim(base.gameObject, true, 0f, true);
	}

	public void click(int zhongzu)
	{
		this.UM.loding.showLoding();
		HtppUtil htppUtil = new HtppUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("uwpId", JHCodeUtil.Encrypt(this.currentUsWpId, AppGlobal.MMKey));
		// The choice is sent unencrypted as pm1, unlike uwpId.
		wWWForm.AddField("pm1", zhongzu);
		htppUtil.resultHandler += new HtppUtil.ResultEvent(this.BK.hu_resultHandler);
		htppUtil.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, wWWForm);
	}
}
