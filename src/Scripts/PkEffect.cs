/*
 * A coroutine that waits delay seconds, then plays audioClip through AppGlobal.UM when one is set;
 * it runs only if started with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 战斗特效，播放时带音效
/// </summary>
public class PkEffect : MonoBehaviour
{
    //特效的音效
    public AudioClip audioClip;
    //音效延迟
    public float delay = 0;

    public IEnumerator showAudio()
    {
        yield return new WaitForSeconds(delay);
        if (audioClip != null)
        {
            AppGlobal.UM.playAudio(audioClip);
        }
    }
}
