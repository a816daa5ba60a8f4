/*
 * Manages the arena defence lineup: nine positions, each holding one of the player's monsters,
 * plus the current formation's bonuses. OnEnable requests the saved lineup, and its handler calls
 * initMons to fill ids and the slot visuals, then refreshZfUI to write the labels. A slot click
 * calls battle(p), which stores currentP and opens the action menu. From there showChoose opens a
 * monster picker whose confirm callback, battleEnter, posts the assignment, and downBattleEnter
 * posts a removal. refreshZfUI reads tempMonArrs, so it must run after initMons has stored the
 * latest lineup; lastZfJd keeps the formation reply for redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using LitJson;

public class JjDefend : MonoBehaviour
{

    /// <summary>
    /// One-based position chosen by battle and read by battleEnter and downBattleEnter; it must be
    /// a key of ids, 1 to 9.
    /// </summary>
    private int currentP;

    public Transform selectRoomParent;

    public GameObject batterOrDownUI;

    public Text shangHeTiHuan;

    private CoMonSelectUI comSelectUI;

    public Text zfText;

    /// <summary>
    /// The latest monArrs reply; refreshZfUI reads the position fields of its first element.
    /// </summary>
    private JsonData tempMonArrs;

    /// <summary>
    /// The last JSON passed to refreshZfUI, reused by downBattle_resultHandler to redraw the
    /// labels.
    /// </summary>
    private JsonData lastZfJd;

    /// <summary>
    /// "-1" means no monster has been picked.
    /// </summary>
    private string currentUserMid = "-1";

    void OnEnable()
    {
        getDefendContent();
        //==创建动画==
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            // Each slot needs a "model" child; its tween loops forever, with a random
            // half-duration of 0.8 to 1.2 s.
            Transform t = selectRoomParent.GetChild(i).Find("model").transform;
            Sequence s = DOTween.Sequence();
            float tempFloat = Random.Range(0.8f, 1.2f);
            s.Append(t.DOScale(new Vector3(1, 0.98f, 1), tempFloat));
            s.Append(t.DOScale(new Vector3(1, 1f, 1), tempFloat));
            s.SetLoops(-1);
        }
    }

    public void getDefendContent()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += getDefendContent_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getDefend, form);
    }

    private void getDefendContent_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);

        // This runs after initMons because refreshZfUI reads the tempMonArrs just stored.
        refreshZfUI(jd);
    }


    //点击显示出战
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        AppGlobal.UM.setActiveForAnim(batterOrDownUI, true, 0, true);
        shangHeTiHuan.text = "上阵";
        // ids holds "0" for an empty position, so an occupied position shows the replace label
        // instead of the deploy label.
        if (ids[currentP] != "0")
        {
            shangHeTiHuan.text = "替换";
        }
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        // battleEnter is the picker's confirm callback and closeSelectMons its cancel callback.
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons,"请选择生物");
    }

    //确定上阵
    public void battleEnter(string id)
    {

        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();

        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += battle_resultHandler;
        // Position and monster id are each sent through JHCodeUtil.Encrypt with AppGlobal.MMKey.
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        ht.post(AppGlobal.SERVER_IP + ServerAction.defendBattle, form);

    }

    private void battle_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        // The server message is shown whether or not the request succeeded.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success, noClick is called on the picker made in showChoose, and the slots are
        // redrawn with initMons only, without a formation refresh.
        comSelectUI.noClick();
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
    }

    /// <summary>
    /// Maps positions 1 to 9 to the id of the monster placed there, or "0" when empty.
    /// </summary>
    Dictionary<int, string> ids = new Dictionary<int, string>();

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    private void clear()
    {
        // Resets all nine positions to empty before the new lineup is applied.
        ids.Clear();
        for (int i = 1; i < 10; i++)
        {
            ids.Add(i, "0");
        }
    }

    //初始化界面生物
    private void initMons(JsonData monArrs)
    {
        clear();
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {


            // Every slot is reset to hidden details and the default icon before occupied ones are
            // drawn again.
            selectRoomParent.GetChild(i).Find("des").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }


        // An empty reply leaves all nine positions empty.
        if (monArrs.Count <= 0)
        {

            return;
        }
        // Only the first element is used; it carries fields p1 to p9.
        monArrs = monArrs[0];
        for (int i = 1; i < 10; i++)
        {
            int m = int.Parse(monArrs["p" + i].ToString());
            // A position is filled only when the id is positive and the player owns that monster;
            // anything else stays empty.
            if (m > 0 && UserInfoJH.userMonsters.ContainsKey(m.ToString()))
            {
                ids[i] = m.ToString();
                Monsters tempMonsters;
                UserInfoJH.userMonsters.TryGetValue(m.ToString(), out tempMonsters);

                // Position i is drawn in child i - 1, so selectRoomParent needs at least nine
                // children.
                Transform t = selectRoomParent.GetChild(i - 1);
                t.transform.Find("des").gameObject.SetActive(true);
                Image g1 = t.Find("model").GetComponent<Image>();
                g1.overrideSprite = JhUtils.getMonseterModel(tempMonsters.mid);

                g1.SetNativeSize();
                // The model is shrunk to 90% of its native size, so 200x100 becomes 180x90.
                g1.rectTransform.sizeDelta = new Vector2(g1.rectTransform.sizeDelta.x * 0.9f, g1.rectTransform.sizeDelta.y * 0.9f);
                if (tempMonsters.isBY == "1")
                {
                    JhDataInfo.setByColor(tempMonsters.byColor, g1);
                }
                else
                {
                    // The material is cleared so a slot that showed a colored monster does not
                    // keep that color.
                    g1.material = null;
                }
                t.transform.Find("name").GetComponent<Text>().text = "<" + tempMonsters.level + ">" + tempMonsters.name;
            }


        }
    }

    public void exit()
    {
        Destroy(gameObject);
    }

    //发送下阵请求
    public void downBattleEnter()
    {
        // An empty position is rejected before any request is sent.
        if (ids[currentP] == "0")
        {
            AppGlobal.UM.messageRect.showMessage("该位置没有生物!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += downBattle_resultHandler;
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        ht.post(AppGlobal.SERVER_IP + ServerAction.downBattle, form);
    }

    private void downBattle_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);

        // Labels are redrawn from the stored formation data so they match the new lineup.
        refreshZfUI(lastZfJd);
    }


    void OnDisable()
    {
        tempMonArrs = null;
        lastZfJd = null;
    }

    public void openComZfUI()
    {
        ComZfChoose comZfChoosePreb = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        comZfChoosePreb.transform.SetParent(transform, false);
        // "jj" selects the formation context, and refreshZfUI redraws the labels once a formation
        // is chosen.
        comZfChoosePreb.openZfComUI("jj", string.Empty, refreshZfUI);
    }

    /// <summary>
    /// For each slot, a formation value of "-1" means no bonus; any other value is
    /// "skillId|factor", with the factor turned into a whole percent.
    /// </summary>
    void refreshZfUI(JsonData jd)
    {
        lastZfJd = jd;
        JsonData zfInfos = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";
        if (zfInfos.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfInfos[0], "zName") + "\n(点击切换阵法)";
        }
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            // A missing lineup or field counts as 0, which leaves the slot without a monster.
            int m = tempMonArrs.Count > 0 ? JHJsonUtils.optionInt(tempMonArrs[0], "p"+(i+1)) : 0;
            Monsters t = null;
            if (m > 0 && UserInfoJH.userMonsters.ContainsKey(m.ToString()))
            {
                UserInfoJH.userMonsters.TryGetValue(m.ToString(), out t);
            }
            if (zfInfos.Count > 0)
            {
                string pStr = JHJsonUtils.optionString(zfInfos[0], "p"+(i+1));
                if (pStr.Equals("-1"))
                {
                    if (t != null)
                    {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<" + t.level + ">" + t.name;
                    }
                    else {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>" + "(无加成)" + "</size></color>";
                    }
                    selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=20>"+"(无加成)"+"</size>";
                }
                else
                {
                    string skId = pStr.Split('|')[0];
                    string cansuStr = pStr.Split('|')[1];
                    // A factor of 0.25 becomes 25 and shows as "+25"; -0.5 becomes -50 and Abs
                    // keeps the text "-50" rather than "+-50".
                    int cs = (int)(float.Parse(cansuStr) * 100);
                    string csStr = "+" + cs;
                    if (cs < 0)
                    {
                        csStr = "-" + Mathf.Abs(cs);
                    }
                    // An occupied slot keeps the monster name on its name label; an empty one
                    // shows the bonus there, and des always shows the bonus.
                    if (t != null)
                    {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<" + t.level + ">" + t.name;
                    }
                    else {
                        selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<size=20>" + "(" + UserInfoJH.allSkillCanshu[skId] + csStr + "%)" + "</size>";
                    }
                    selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=20>" + "(" + UserInfoJH.allSkillCanshu[skId] + csStr + "%)" + "</size>";
                }
            }
            else
            {
                // With no formation, every slot gets the no-bonus text.
                if (t != null)
                {
                    selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<" + t.level + ">" + t.name;
                }
                else {
                    selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>" + "(无加成)" + "</size></color>";
                }
                selectRoomParent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=20>" + "(无加成)" + "</size>";
            }
        }
    }
}
