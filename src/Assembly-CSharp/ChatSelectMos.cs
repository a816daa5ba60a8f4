/*
 * Popup for choosing one of the player's monsters or items to share as a chat link. Awake caches
 * the child views and finds the world chat and friends controllers, and OnEnable opens the monster
 * tab. Switching tabs rebuilds the left list through init. Clicking an entry fills the detail
 * panel and records currentMid and currentName. sendMsg turns those into a '¤'-separated link
 * payload and sends it to world chat or to a friend chat, depending on isWorldChat.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatSelectMos : MonoBehaviour
{
    private Text PanelName;
    private Button showMonBt;
    private Button showWPBt;
    private Image showMonImage;
    private Image showWPImage;
    private GameObject monInfo;
    private GameObject wpInfo;
    private Image currentWpIcon;
    private Text currentWPName;
    private Text currentWPDes;
    private Text currentWpType;
    private Text currentWpGrade;
    private GameObject OkBt;
    private GameObject CloseBt;
    private Transform wpItemParent;
    private GameObject monBg;
    private GameObject wpBg;
    private ChatGetMessage CGM;
    private FirendsControls FC;
    public Transform skParent;
    public GameObject moItem;
    public Transform moitemParent;
    /// <summary>
    /// Set by ChatGetMessage.openMonster; when false, the link goes to FirendsControls instead.
    /// </summary>
    public bool isWorldChat;
    public Text pinzhi;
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
    /// <summary>
    /// Name of the selected entry, wrapped in 【】 inside the link.
    /// </summary>
    [HideInInspector]
    public string currentName;
    /// <summary>
    /// The active tab; it decides which list init builds and whether the link type is SW or WP.
    /// </summary>
    private bool isShowMon = true;
    /// <summary>
    /// Id of the selected monster (userMoId) or item (uWpId), sent as the link's second field; it
    /// is "-1" until something is selected.
    /// </summary>
    private string currentMid = "-1";
    public List<Image> skils = new List<Image>();

    /// <summary>
    /// Each skill slot is the first child of one child of skParent, in order, so there is one slot
    /// per child. showInfo fills the slots by index.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < this.skParent.childCount; i++)
        {
            this.skils.Add(this.skParent.GetChild(i).GetChild(0).GetComponent<Image>());
        }
        this.PanelName = base.transform.Find("bg/PanelName").GetComponent<Text>();
        this.showMonBt = base.transform.Find("bg/ShowMon").GetComponent<Button>();
        this.showWPBt = base.transform.Find("bg/ShowWuPin").GetComponent<Button>();
        this.showMonImage = this.showMonBt.GetComponent<Image>();
        this.showWPImage = this.showWPBt.GetComponent<Image>();
        this.wpItemParent = base.transform.Find("bg/WPleft/content");
        this.monInfo = base.transform.Find("bg/mos").gameObject;
        this.wpInfo = base.transform.Find("bg/WpInfo").gameObject;
        this.OkBt = base.transform.Find("bg/ok").gameObject;
        this.CloseBt = base.transform.Find("bg/no").gameObject;
        this.showMonBt.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ShowMon));
        this.showWPBt.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ShowWP));
        this.currentWpIcon = base.transform.Find("bg/WpInfo/Icon").GetComponent<Image>();
        this.currentWPName = base.transform.Find("bg/WpInfo/Name").GetComponent<Text>();
        this.currentWPDes = base.transform.Find("bg/WpInfo/Des").GetComponent<Text>();
        this.currentWpType = base.transform.Find("bg/WpInfo/Type").GetComponent<Text>();
        this.currentWpGrade = base.transform.Find("bg/WpInfo/Name/PingJia").GetComponent<Text>();
        this.monBg = base.transform.Find("bg/BlackLeft").gameObject;
        this.wpBg = base.transform.Find("bg/BlackLeftWP").gameObject;
        // Both controllers are found by path, so the Window/Chat and Window/firents objects must
        // exist when the popup wakes.
        this.CGM = GameObject.Find("Window").transform.Find("Chat").GetComponent<ChatGetMessage>();
        this.FC = GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
    }

    /// <summary>
    /// Over 0.3 seconds, enlarges and brightens the monster tab button while shrinking and greying
    /// the item tab. It shows the monster list and the confirm buttons, then rebuilds the list.
    /// </summary>
    private void ShowMon()
    {
        this.isShowMon = true;
        this.PanelName.text = "展示生物";
        this.showMonImage.rectTransform.DOSizeDelta(new Vector2(70f, 220f), 0.3f, false);
        this.showMonImage.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
        this.showWPImage.rectTransform.DOSizeDelta(new Vector2(70f, 200f), 0.3f, false);
        this.showWPImage.DOColor(new Color(0.509803951f, 0.509803951f, 0.509803951f, 1f), 0.3f);
        this.OkBt.SetActive(true);
        this.CloseBt.SetActive(true);
        this.moitemParent.parent.gameObject.SetActive(true);
        this.wpItemParent.parent.gameObject.SetActive(false);
        this.monBg.SetActive(true);
        this.wpBg.SetActive(false);
        this.init();
        this.monInfo.SetActive(true);
        this.wpInfo.SetActive(false);
        this.skParent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirror of ShowMon for items. It also hides the confirm and close buttons, so sending happens
    /// from the item panel.
    /// </summary>
    private void ShowWP()
    {
        this.isShowMon = false;
        this.PanelName.text = "展示物品";
        this.showMonImage.rectTransform.DOSizeDelta(new Vector2(70f, 200f), 0.3f, false);
        this.showMonImage.DOColor(new Color(0.509803951f, 0.509803951f, 0.509803951f, 1f), 0.3f);
        this.showWPImage.rectTransform.DOSizeDelta(new Vector2(70f, 220f), 0.3f, false);
        this.showWPImage.DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
        this.OkBt.SetActive(false);
        this.CloseBt.SetActive(false);
        this.moitemParent.parent.gameObject.SetActive(false);
        this.wpItemParent.parent.gameObject.SetActive(true);
        this.monBg.SetActive(false);
        this.wpBg.SetActive(true);
        this.init();
        this.monInfo.SetActive(false);
        this.skParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens on the monster tab every time the popup is enabled.
    /// </summary>
    private void OnEnable()
    {
        this.PanelName.text = "展示生物";
        this.ShowMon();
    }

    public void closeSel()
    {
        base.StartCoroutine(this.closeing());
    }

    /// <summary>
    /// Destroys the popup on the next frame, so code that runs after closeSel in the same call
    /// still works on a live object.
    /// </summary>
    private IEnumerator closeing()
    {
        yield return null;
        UnityEngine.Object.Destroy(base.gameObject);
        yield break;
    }

    /// <summary>
    /// Clears both lists, then fills the active one from UserInfoJH. Destroy is deferred to the end
    /// of the frame, so childCount does not shrink during the loops. The first monster is shown
    /// automatically, but item details appear only when an item is clicked.
    /// </summary>
    private void init()
    {
        for (int i = 0; i < this.moitemParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.moitemParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < this.wpItemParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.wpItemParent.GetChild(i).gameObject);
        }
        if (isShowMon)
        {
            int k = 0;
            foreach (Monsters current in UserInfoJH.userMonsters.Values)
            {
                Transform transform = UnityEngine.Object.Instantiate<GameObject>(this.moItem).transform;
                Button optionBtn = transform.GetComponent<Button>();
                Image headImg = transform.Find("img").GetComponent<Image>();
                headImg.overrideSprite = JhUtils.getMonseterIcon(current.mid);
                Text nameAndLevel = transform.Find("nameAndLevel").GetComponent<Text>();
                // A copy made for each iteration and captured by the click handler, so each button
                // opens its own monster.
                Monsters mos = current;
                nameAndLevel.text = mos.name + "\n等级:" + mos.level.ToString();
                if (k == 0)
                {
                    this.showInfo(mos);
                }
                optionBtn.onClick.AddListener(delegate
                {
                    this.showInfo(mos);
                });
                k++;
                transform.SetParent(this.moitemParent, false);
            }
        }
        else
        {
            foreach (WupinData wp in UserInfoJH.userWupinList.Values)
            {
                Transform item = UnityEngine.Object.Instantiate<GameObject>(this.moItem).transform;
                Button optionBtn = item.GetComponent<Button>();
                Image headImg = item.Find("img").GetComponent<Image>();
                headImg.overrideSprite = JhUtils.getWuPiIcon(wp.wpId, false);
                Text nameText = item.Find("nameAndLevel").GetComponent<Text>();
                WupinData mos2 = wp;
                nameText.text = mos2.name;
                optionBtn.onClick.AddListener(delegate
                {
                    this.ShowWpInfo(mos2);
                });
                item.SetParent(this.wpItemParent, false);
            }
        }
    }

    /// <summary>
    /// Fills the item panel and selects the item for sending; the equipment attributes are appended
    /// to the description in green.
    /// </summary>
    private void ShowWpInfo(WupinData wpDate)
    {
        this.wpInfo.SetActive(true);
        this.currentMid = wpDate.uWpId;
        this.currentName = wpDate.name;
        Sprite overrideSprite = JhUtils.getWuPiIcon(wpDate.wpId, false);
        this.currentWpIcon.overrideSprite = overrideSprite;
        this.currentWPName.text = wpDate.name;
        this.currentWpType.text = "类型: " + wpDate.type;
        string zhuangBeiShuXing = JHDataTools.getZhuangBeiShuXing(wpDate);
        this.currentWPDes.text = wpDate.description + "\n<color=#0EFF00FF>" + zhuangBeiShuXing + "</color>";
        // For "盘古石" items, the skill id is the second '|' field of skils, so "a|1001" gives
        // "1001". "-1" means no skill; otherwise the skill's race and description are appended.
        if (wpDate.type == "盘古石")
        {
            string skillId = wpDate.skils.Split(new char[]
            {
                '|'
            })[1];
            if (skillId != "-1")
            {
                Text desText = this.currentWPDes;
                string text = desText.text;
                desText.text = string.Concat(new string[]
                {
                    text,
                    "(",
                    UserInfoJH.Skills[skillId].race,
                    ")\n<color=#A3A3A3FF>",
                    UserInfoJH.Skills[skillId].description,
                    "</color>"
                });
            }
        }
        // Only "装备" items show a grade, which is derived from wpLevel.
        if (wpDate.type == "装备")
        {
            this.currentWpGrade.gameObject.SetActive(true);
            this.currentWpGrade.text = JhDataInfo.getZhuangBeiPinJi(wpDate.wpLevel);
            return;
        }
        this.currentWpGrade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Selects the monster and fills the stat panel. Skill icons are reset to the default first, so
    /// icons from the previously shown monster do not remain.
    /// </summary>
    private void showInfo(Monsters mos)
    {
        this.currentMid = mos.userMoId;
        this.currentName = mos.name;
        for (int i = 0; i < this.skils.Count; i++)
        {
            this.skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        this.zhongzu.text = "种族:" + mos.zhongzu;
        this.level.text = string.Concat(new object[]
        {
            "等级:",
            mos.level,
            "(",
            mos.exp,
            "/",
            mos.needExp,
            ")"
        });
        // Each base stat is followed by its growth to one decimal place, coloured by
        // getMonsterAttColor.
        this.liliang.text = string.Concat(new object[]
        {
            "力量:",
            mos.liliang,
            " (<color='#",
            JhDataInfo.getMonsterAttColor(mos.liliangAdd),
            "'>+",
            mos.liliangAdd.ToString("f1"),
            "</color>)"
        });
        this.moli.text = string.Concat(new object[]
        {
            "魔力:",
            mos.moli,
            " (<color='#",
            JhDataInfo.getMonsterAttColor(mos.moliAdd),
            "'>+",
            mos.moliAdd.ToString("f1"),
            "</color>)"
        });
        this.minji.text = string.Concat(new object[]
        {
            "敏捷:",
            mos.minjie,
            " (<color='#",
            JhDataInfo.getMonsterAttColor(mos.minjieAdd),
            "'>+",
            mos.minjieAdd.ToString("f1"),
            "</color>)"
        });
        this.lingqi.text = "灵气:" + mos.lingQi;
        this.tegong.text = "特攻:" + mos.teGong;
        this.shengMing.text = "生命:" + mos.shengming;
        this.huJia.text = "护甲:" + mos.sHujia;
        this.faKang.text = "法抗:" + mos.sFakang;
        this.mofa.text = "魔法:" + mos.mofa;
        this.ack.text = "攻击:" + mos.sAttack;
        this.speed.text = "速度:" + mos.speed;
        string[] skillIds = mos.Skills.Split(new char[]
        {
            '|'
        });
        this.nameJh.text = mos.name;
        this.pinzhi.text = JhDataInfo.getPingJia(mos.pingJia);
        // isBY "1" shows the marker held by nameJh's first child.
        if (mos.isBY == "1")
        {
            this.nameJh.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            this.nameJh.transform.GetChild(0).gameObject.SetActive(false);
        }
        // Skill ids start at the second '|' field. Field i goes to slot i-1, and the loop stops
        // after field 10, so "x|11|12" fills slots 0 and 1.
        if (skillIds.Length > 1)
        {
            for (int i = 1; i < skillIds.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
                this.skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skillIds[i]].id);
            }
        }
    }

    /// <summary>
    /// Builds "¤id¤【name】¤SW" for a monster, or the same with WP for an item, which
    /// ChatGetMessage.addMeg splits into four fields to render a clickable link. closeSel only
    /// schedules destruction, so the sends below still run.
    /// </summary>
    public void sendMsg()
    {
        this.closeSel();
        if (this.isWorldChat)
        {
            if (isShowMon)
            {
                this.CGM.sendMsgJh("¤" + this.currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                this.CGM.sendMsgJh("¤" + this.currentMid + "¤【" + currentName + "】¤WP");
                this.wpInfo.SetActive(false);
            }
        }
        else
        {
            if (isShowMon)
            {
                this.FC.sendMsgByMOS("¤" + this.currentMid + "¤【" + currentName + "】¤SW");
            }
            else
            {
                this.FC.sendMsgByMOS("¤" + this.currentMid + "¤【" + currentName + "】¤WP");
                this.wpInfo.SetActive(false);
            }
        }
    }
}
