/*
 * On scene start, keeps the screen from sleeping and fills JhDataInfo's static race-name table and
 * rating thresholds, which getMonster and getPingJia read later.
 */
using UnityEngine;

public class InitJhData : MonoBehaviour
{
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        initZhongZu();
        
        initPingJia();
    }
    void initPingJia() {/// 评价，用于显示评价分数等级
        JhDataInfo.PingJia.Clear();
        // Each key is an exclusive upper bound for getPingJia: a score of 10 passes 0 and 9, then
        // stops at 12 and gives B.
        JhDataInfo.PingJia.Add(0, "-");
        JhDataInfo.PingJia.Add(9, "C");
        JhDataInfo.PingJia.Add(12, "B");
        JhDataInfo.PingJia.Add(15, "A");
        JhDataInfo.PingJia.Add(18, "S");
        JhDataInfo.PingJia.Add(20, "SS");
        JhDataInfo.PingJia.Add(24, "SSS");
        JhDataInfo.PingJia.Add(1000, "传说");
    }

    void initZhongZu()
    {
        JhDataInfo.zhongzuDic.Clear();
        JhDataInfo.zhongzuDic.Add("jingling", "精灵");
        JhDataInfo.zhongzuDic.Add("juyan", "巨岩");
        JhDataInfo.zhongzuDic.Add("longzu", "龙族");
        JhDataInfo.zhongzuDic.Add("putong", "普通");
        JhDataInfo.zhongzuDic.Add("shouzu", "兽族");
        JhDataInfo.zhongzuDic.Add("wangling", "亡灵");
        JhDataInfo.zhongzuDic.Add("najia", "娜迦");
    }

}
