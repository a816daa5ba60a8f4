/*
 * Player profile panel. Awake maps each child of shulianParent, by name, to its "exp" and "lv"
 * Texts. OnEnable fills these from UserInfoJH.ShuLianDus and copies the name, rank, gold,
 * adventure level, VIP, fame, diamonds, avatar and title from UM. Swapping races takes two clicks:
 * openJiaoHuanGm resets the first pick, clickJiaoHuanZz records the picks and asks for
 * confirmation, and jiaoHuan posts both. On success the handler stores the new proficiency data
 * and calls OnEnable again to redraw the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;


public class UserScript : MonoBehaviour
{
    public Transform shulianParent;

    public Text nickName;
    public Text duanwei;
    //金币
    public Text gold;
    public Text zuanshi;
    public Text maoxian;
    public Text vip;
    public Text mingWangTxt;

    public UIUtilManager UM;
    public Image headImg;

    public Text chenHaoTxt;
    //选择种族进行交换的弹层
    public GameObject selectZhongZuGm;
    public Text selectTitle;

    public Dictionary<string, Text> shulianduLits = new Dictionary<string, Text> { };
    public Dictionary<string, Text> levelLits = new Dictionary<string, Text>();


    /// <summary>
    /// 第一个要交换的种族
    /// </summary>
    public int seleZhongZu1 = -1;
    /// <summary>
    /// 第二个要交换的种族
    /// </summary>
    public int seleZhongZu2 = -1;




   
    /// <summary>
    /// 文本信息赋值
    /// </summary>
    void OnEnable()
    {
        // Every child name must be a key in ShuLianDus and in the dictionaries built in Awake, or
        // the lookup fails.
        for (int i = 0, len = shulianParent.childCount; i < len; i++)
        {
            Transform parent = shulianParent.GetChild(i);
            

            // Maps the proficiency value to a level; the text then shows the value over that
            // level's threshold from shulianLevels.
            int level = JhDataInfo.getShuLianLevel(int.Parse(UserInfoJH.ShuLianDus[parent.name].ToString()));
            shulianduLits[parent.name].text = UserInfoJH.ShuLianDus[parent.name].ToString() + "/" + JhDataInfo.shulianLevels[level];
            levelLits[parent.name].text = "Lv" + level;
        }
        nickName.text = UM.nickName.text;

        duanwei.text = UM.level.text;

        gold.text = UM.jinBi.text;

        maoxian.text = UM.maoxianLevel.ToString();

        vip.text = UM.vipText.text;
        
        mingWangTxt.text = UM.mingWang + "";

        zuanshi.text = UM.zuanShi.text;
        headImg.sprite = JhUtils.getMonseterIcon(UM.HeadId); 
        
        if (string.IsNullOrEmpty(AppGlobal.UM._selfChenHao))
        {
            chenHaoTxt.text = "<color=#FFCC47FF>暂无称号</color>";

        }else
        {
            chenHaoTxt.text = "<color=#FFCC47FF>" + AppGlobal.UM._selfChenHao + "</color>";
        }
    }

    void Awake()
    {
        for (int i = 0, len = shulianParent.childCount; i < len; i++)
        {
            Transform parent = shulianParent.GetChild(i);
                
            // Two children with the same name would make Add throw on the duplicate key.
            shulianduLits.Add(parent.name,parent.Find("exp").GetComponent<Text>());
                
            levelLits.Add(parent.name,parent.Find("lv").GetComponent<Text>());
        }
    }

    void OnDisable()
    {
    }
    /// <summary>
    /// 打开交换种族的弹出窗口
    /// </summary>
    public void openJiaoHuanGm() { 
        selectTitle.text = "请选择要交换的种族1";
        // Only the first pick is reset; seleZhongZu2 keeps its old value until the second click
        // overwrites it.
        seleZhongZu1 = -1;
        AppGlobal.UM.setActiveForAnim(selectZhongZuGm, true, 0, true);
    }

    /// <summary>
    /// 点击选中交换项的种族
    /// </summary>
    /// <param name="zhongzu">0123456=亡灵，兽族，娜迦，巨岩族，普通，精灵，龙族</param>
    public void clickJiaoHuanZz(int zhongzu) {
        // The index matches zhongzu 0 to 6; a value outside that range throws.
        string[] zzs = { "亡灵", "兽族", "娜迦", "巨岩", "普通", "精灵", "龙族" };
        // -1 means there is no first pick yet, so the first click fills slot 1 and the second
        // click fills slot 2 and opens the confirmation.
        if (seleZhongZu1 == -1)
        {
            seleZhongZu1 = zhongzu;
            selectTitle.text = "请选择要交换的种族2(已选" + zzs[seleZhongZu1] + ")";
           
        }
        else
        {
            // Picking the same race twice is refused; the first pick stays, so the next click
            // again counts as the second.
            if (seleZhongZu1 == zhongzu)
            {
                UM.messageRect.showMessage("交换的2个种族不能相同，请重新选择");
                return;
            }
            seleZhongZu2 = zhongzu;
            // Confirming calls jiaoHuan and cancelling closes the selector. A cancel leaves
            // seleZhongZu1 set until openJiaoHuanGm resets it.
            AppGlobal.UM.dialogisOK.openDialog("是否消耗3000钻石完成本次交换？" + zzs[seleZhongZu1] + "<-->" + zzs[seleZhongZu2], "交换", "取消", jiaoHuan, delegate
            {
                selectZhongZuGm.gameObject.SetActive(false);
            });

        }

    }

    /// <summary>
    /// 种族交换
    /// </summary>
    private void jiaoHuan()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("z1", JHCodeUtil.Encrypt(seleZhongZu1.ToString(),AppGlobal.MMKey));
        form.AddField("z2", JHCodeUtil.Encrypt(seleZhongZu2.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(jiaoHuanZhongZu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.jiaoHuanZhongZu, form);
    }

    private void jiaoHuanZhongZu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        // On failure the selector stays open and only the server message is shown.
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        selectZhongZuGm.gameObject.SetActive(false);
        // Replaces all proficiency data with the server's copy, which the direct OnEnable call
        // below then redraws.
        UserInfoJH.ShuLianDus = jd["data"];
        UM.zuanShi.text = jd["zuan"].ToString();

        //更新
        OnEnable();
        

    }

  

}
