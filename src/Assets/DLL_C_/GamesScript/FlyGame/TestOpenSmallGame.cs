/*
 * Each public method loads a mini-game prefab from Resources, instantiates it under the window
 * transform at its local origin, gives that game's controller the scene's OtherGameManager, and
 * shows the loading indicator.
 */
using UnityEngine;

public class TestOpenSmallGame : MonoBehaviour {
    public Transform window;

    public void ShowGame()
    {
        GameObject g = Resources.Load("Game/EatEnemy") as GameObject;
        GameObject miniG = GameObject.Instantiate(g.gameObject);
        // Passing false keeps the prefab's local values instead of its world position, so it is
        // laid out in the window's space.
        miniG.transform.SetParent(window, false);
        miniG.transform.localPosition = Vector3.zero;
        // FindObjectOfType returns the first active OtherGameManager it finds, or null if there is
        // none.
        miniG.GetComponent<Eat_Mananger>().otherGameManager = FindObjectOfType<OtherGameManager>();

        AppGlobal.UM.loding.showLoding();

    }

    public void ShowFlyGame()
    {
        GameObject g = Resources.Load("Game/FlyGame") as GameObject;
        GameObject miniG = GameObject.Instantiate(g);
        miniG.transform.SetParent(window,false);
        miniG.transform.localPosition = Vector3.zero;
        miniG.GetComponent<FlyPlayerController>().otherGameManager = FindObjectOfType<OtherGameManager>();
        AppGlobal.UM.loding.showLoding();
    }


    public void ShowTankeGame()
    {
        GameObject g = Resources.Load("Game/TankGame") as GameObject;
        GameObject miniG = GameObject.Instantiate(g);
        miniG.transform.SetParent(window, false);
        miniG.transform.localPosition = Vector3.zero;
        miniG.GetComponent<TankGameCtrl>().otherGameManager = FindObjectOfType<OtherGameManager>();
        AppGlobal.UM.loding.showLoding();
    }


}
