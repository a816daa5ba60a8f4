/*
 * Shows the player's monsters eight per page on the formation screen and supplies the
 * slot-to-monster lookups used for dragging and dropping. initSelectMos copies
 * UserInfoJH.userMonsters into an id list and a lookup dictionary, recomputes the page count, and
 * calls MakeUI. MakeUI fills the eight slot buttons and their BuZhenDragMe scripts from the
 * current page. Paging, indexToUserMoId and showMonsterInfo all turn a slot index into a list
 * position with (currentPage - 1) * 8 + index, so they rely on mosIdLists keeping the order MakeUI
 * drew. The refresh runs on enable and again whenever BuZhenDropMe or PkPostion change positions.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵时的怪物选择
/// </summary>
public class BuZhenSelectMonster : MonoBehaviour
{
    public Text pageTxt;//当前页面
    public WupinSelect wpSelect;
    public Transform parentGw;
    public Sprite defaultGwIcon;
    public Image head;
    public Text lingqi;
    public Text tegong;
    public Text nameJh;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    public Text shengMing;
    public Text huJia;
    public Text faKang;
    public Text speed;
    public Text mofa;
    public Text skills;
    public GameObject monsterInfoDialog;
    private int allPage = 1;//总页数
    private int currentPage = 1;//当前页
    private List<Button> mosList = new List<Button>();
    /// <summary>
    /// Ids in the enumeration order of UserInfoJH.userMonsters.Values; a monster's place in this
    /// list decides which page and slot it appears in.
    /// </summary>
    public List<string> mosIdLists = new List<string>();
    private List<BuZhenDragMe> buZhenDragMeList = new List<BuZhenDragMe>();//按钮的脚本
    public Dictionary<string, Monsters> msList = new Dictionary<string, Monsters>();

    /// <summary>
    /// Each child of parentGw holds, as its first child, the slot Button and its BuZhenDragMe;
    /// MakeUI indexes eight of them, so parentGw needs at least eight children.
    /// </summary>
    private void Awake()
    {
        Transform tempImageTrs;
        for (int i = 0; i < parentGw.childCount; i++)
        {
            tempImageTrs = parentGw.GetChild(i).GetChild(0);
            buZhenDragMeList.Add(tempImageTrs.GetComponent<BuZhenDragMe>());
            Button button = tempImageTrs.GetComponent<Button>();
            mosList.Add(button);
        }
    }//方法结束

    /// <summary>
    /// 关闭当前布阵界面
    /// </summary>
    /// <param name="buzhenGm"></param>
    public void closeBuZhen(GameObject buzhenGm)
    {
        // Monsters with pkPostion above 0 are counted as placed.
        int tempShangZhenCount = 0;
        foreach (Monsters temp in UserInfoJH.userMonsters.Values)
        {
            if (temp.pkPostion > 0)
                tempShangZhenCount++;
        }

        // When the level text reads 2 and the player owns at least two monsters, closing is
        // refused until two are placed.
        if (tempShangZhenCount < 2 && int.Parse(AppGlobal.UM.level.text) == 2 && UserInfoJH.userMonsters.Values.Count >= 2)
        {
            AppGlobal.UM.messageRect.showMessage("请上阵第2只生物噢！");
            return;

        }


        // With exactly two placed at that stage, the guide moves to its next step before the panel
        // closes.
        if (tempShangZhenCount == 2 && int.Parse(AppGlobal.UM.level.text) == 2 && AppGlobal.UM.maoxianLevel == 2)
        {
            AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();
        }
        AppGlobal.UM.setActiveForAnim(buzhenGm, false);
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.Find("hand").gameObject.SetActive(true);
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.Find("hand2").gameObject.SetActive(false);

    }//方法结束


    /// <summary>
    /// 刷新数据
    /// </summary>
    public void initSelectMos()
    {
        msList.Clear();
        mosIdLists.Clear();
        foreach (Monsters temp in UserInfoJH.userMonsters.Values)
        {
            mosIdLists.Add(temp.userMoId);
            msList.Add(temp.userMoId, temp);
        }

        // Ceiling division: 17 monsters gives 17 / 8 = 2 with remainder 1, so 3 pages; 0 monsters
        // gives 0 pages and the label reads currentPage/0.
        allPage = UserInfoJH.userMonsters.Count / 8;
        if (UserInfoJH.userMonsters.Count % 8 != 0)
        {
            allPage++;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUI();
    }//方法结束

    /// <summary>
    /// Clearing here means both collections are rebuilt on the next enable.
    /// </summary>
    private void OnDisable() {
        msList.Clear();
        mosIdLists.Clear();
    }

    void OnEnable()
    {
        // initSelectMos runs as soon as the coroutine starts, before its yield.
        StartCoroutine(ieInitSelectMos());
    }

    private IEnumerator ieInitSelectMos() {
        initSelectMos();
        yield return null;
    }

    /// <summary>
    /// 创建UI
    /// </summary>
    private void MakeUI()
    {
        // Every slot is reset first, so slots past the last monster show the default icon with a
        // null id and cannot be dragged. Page 3 of 17 covers positions 16 to 23, so only slot 0 is
        // filled.
        int startIndex = (currentPage - 1) * 8;
        int n = 0;
        for (int i = startIndex; i < startIndex + 8; i++, n++)
        {
            mosList[n].image.sprite = defaultGwIcon;
            buZhenDragMeList[n].currentGwId = null;
            // The slot parent's third child marks a monster that already has a position.
            mosList[n].transform.parent.GetChild(2).gameObject.SetActive(false);
            if (i < UserInfoJH.userMonsters.Count)
            {
                Monsters monster = msList[mosIdLists[i]];
                Sprite tempSp = JhUtils.getMonseterIcon(monster.mid);
                mosList[n].image.sprite = tempSp;
                if (monster.pkPostion != 0)
                {
                    mosList[n].transform.parent.GetChild(2).gameObject.SetActive(true);
                }
                // The drag script receives the monster type id mid for its icon; drops resolve the
                // user monster id separately through indexToUserMoId.
                buZhenDragMeList[n].currentGwId = monster.mid;
                buZhenDragMeList[n].isBy = monster.isBY;
                buZhenDragMeList[n].byColor = monster.byColor;
            }
        }
    }//方法结束


    /// <summary>
    /// 下一页
    /// </summary>
    public void nextPage()
    {
        // With no monsters there are no pages, so paging does nothing.
        if (allPage == 0)
            return;
        currentPage++;
        // Clamped to the last page, e.g. next on 3/3 stays on 3 and just redraws.
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUI();
    }//方法结束

    /// <summary>
    /// 上一页
    /// </summary>
    public void upPage()
    {
        if (allPage == 0)
            return;
        currentPage--;
        if (currentPage == 0)
        {
            currentPage = 1;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUI();
    }//方法结束

    /// <summary>
    /// 根绝索引找到对应的怪物ID
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public string indexToUserMoId(int index)
    {
        // Page 2, slot 3 gives 8 + 3 = 11; an index past the end of mosIdLists returns null, which
        // BuZhenDropMe treats as an empty slot.
        int beginIndex = (currentPage - 1) * 8;
        int currentIndex = beginIndex + index;
        if (currentIndex >= mosIdLists.Count)
        {
            Debug.Log("没有");
            return null;
        }
        else
        {
            return mosIdLists[currentIndex];
        }
    }//方法结束

    /// <summary>
    /// 过料详细信息
    /// </summary>
    public void showMonsterInfo(int index)
    {
        int beginIndex = (currentPage - 1) * 8;
        int currentIndex = beginIndex + index;
        if (currentIndex >= mosIdLists.Count)
        {
            Debug.Log("没有");
            return;
        }
        // Uses the same page arithmetic as indexToUserMoId; slots past the end log and leave the
        // dialog closed.
        Monsters m = msList[mosIdLists[currentIndex]];
        Sprite tempSp = JhUtils.getMonseterIcon(m.mid);
        head.sprite = tempSp;
        zhongzu.text = m.zhongzu;
        level.text = m.level.ToString();
        liliang.text = m.liliang.ToString();
        moli.text = m.moli.ToString();
        minji.text = m.minjie.ToString();
        lingqi.text = m.lingQi.ToString();
        tegong.text = m.teGong.ToString();
        shengMing.text = m.shengming.ToString();
        huJia.text = m.sHujia.ToString();
        faKang.text = m.sFakang.ToString();
        mofa.text = m.mofa.ToString();
        ack.text = m.sAttack.ToString();
        speed.text = m.speed.ToString();
        // Skills is split on '|' and the first piece is skipped: "s0|a|b" lists the names of a and
        // b from UserInfoJH.Skills, while a value with no '|' shows 无.
        string[] st = m.Skills.Split('|');
        // The rating from JhDataInfo.getPingJia is appended to the name in red rich text.
        nameJh.text = m.name + "  <color=red>" + JhDataInfo.getPingJia(m.pingJia) + "</color>";
        string ss = string.Empty;
        if (st.Length > 1)
        {
            for (int i = 1; i < st.Length; i++)
            {
                ss += UserInfoJH.Skills[st[i]].name + " ";
            }
        }
        else
        {
            ss = "无";
        }
        skills.text = ss;
        monsterInfoDialog.SetActive(true);
    }
}//类结束
