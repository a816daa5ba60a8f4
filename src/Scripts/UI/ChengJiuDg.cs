/*
 * Queues achievement popups and shows them one at a time. addChengJiuDg appends a name, points and
 * description triple to lis for each entry and starts goCj. goCj shows the first queued entry for
 * two seconds, hides it, waits half a second and then restarts itself until the queue is empty.
 * isGo keeps a second coroutine from taking entries while one is already showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
public class ChengJiuDg : MonoBehaviour {
    private bool isGo = false;
    public Text cjValueTxt, nameTxt, desTxt;
    private List<String[]> lis = new List<string[]>();
    public void addChengJiuDg(JsonData chengJiuJh) {
        for (int i = 0; i < chengJiuJh.Count; i++) {
            print(chengJiuJh[i]["name"]);
            lis.Add(new string[]{chengJiuJh[i]["name"].ToString(),chengJiuJh[i]["addCj"].ToString(),chengJiuJh[i]["des"].ToString()});
        }
        gameObject.SetActive(true);
        // The coroutine runs on AppGlobal.UM, so its life is not tied to this object's active
        // state.
        AppGlobal.UM.StartCoroutine(goCj());
    }

    IEnumerator goCj() {
        if (!isGo) {
            isGo = true;
            if (lis.Count > 0) {
                AppGlobal.UM.setActiveForAnim(this.gameObject, true);
                nameTxt.text = lis[0][0];
                cjValueTxt.text = lis[0][1];
                desTxt.text = lis[0][2];
                lis.RemoveAt(0);
                Debug.Log(lis.Count);
                yield return new WaitForSeconds(2);
                AppGlobal.UM.setActiveForAnim(this.gameObject, false);
                yield return new WaitForSeconds(0.5f);
                // isGo is cleared before the restart so the next run passes the guard and takes
                // the next entry.
                isGo = false;
                AppGlobal.UM.StartCoroutine(goCj());
            } else {
                isGo = false;
            }
        }

    }
}
