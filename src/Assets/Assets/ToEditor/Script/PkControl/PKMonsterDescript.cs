/*
 * Fills a battle monster info panel from one JSON record. It picks the model sprite by the
 * record's "mid" value and sizes the image to that sprite. It tints the model when "isBY" is "1"
 * and clears the material otherwise. The race name resolved from "zhongzu" drives both the race
 * icon path and the race label, and name, HP and mana are copied in as text.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中点击怪物显示的怪物介绍
/// </summary>
public class PKMonsterDescript : MonoBehaviour
{
    public Image modelImg;
    public Image zhongzuImg;
    public Text nameTxt;
    public Text zhongzuTxt;
    public Text shengmingTxt;
    public Text mofaTxt;

    /// <summary>
    /// 显示怪物信息
    /// </summary>
    /// <param name="jd">战斗中的怪物信息</param>
    public void setData(JsonData jd)
    {
        modelImg.overrideSprite = JhUtils.getMonseterModel(jd["mid"].ToString());
        // SetNativeSize must follow the sprite assignment, because the image takes the pixel size
        // of whichever sprite is current, so each monster keeps its own proportions.
        modelImg.SetNativeSize();
        if (jd["isBY"].ToString() == "1")
        {
            //是变异
            JhDataInfo.setByColor(jd["byColor"].ToString(), modelImg);
        }
        else
        {
            // Clearing the material matters when the panel is reused: a tint applied for an
            // earlier mutated monster would otherwise stay on a normal one.
            modelImg.material = null;
        }
        // The resolved race name is used twice, as a resource path under "zhongzu/" and as the
        // visible label, so the label text and the sprite file name must match.
        string zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + zhongzu);
        nameTxt.text = jd["name"].ToString();
        zhongzuTxt.text = "种族:" + zhongzu;
        shengmingTxt.text = "生命:" + jd["shengming"].ToString();
        mofaTxt.text = "魔法:" + jd["mofa"].ToString();
    }
}
