/*
 * Keeps a running integer total as text, stored as the number followed by '|'.
 */
using UnityEngine;



public class ScoreManager
{
    //用于保存分数的字符串的定义和初始化
    string score = "0|";

    /// <summary>
    /// 得到当前分数的字符串
    /// </summary>
    /// <returns></returns>
    public string getScore()
    {
        return score.Split(new char[] { '|' })[0];
    }
    /// <summary>
    /// 用于记录全局的分数并返回新的分数用于显示
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public int addScore(string s)
    {
        // Only the part before the first '|' counts, e.g. stored '0|' plus '15|7' gives 15 and
        // stores '15|'. int.Parse throws on non-numeric text.
        int tempScore = int.Parse(score.Split(new char[] { '|' })[0]);
        int endScore = tempScore + int.Parse(s.Split(new char[] { '|' })[0]);
        score = endScore + "|";
        return endScore;
    }
}
