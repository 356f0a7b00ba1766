/*
 * A coroutine plays five sounds on fixed delays, slides _Calsafen down and loads the "Logo" level.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

    public GameObject _Calsafen;

    IEnumerator Start()
    {
        App.Mgr.MgrAudio.Play(gameObject, "fenrivex_idea", false, 1.0f);
        yield return new WaitForSeconds(0.7f);
        App.Mgr.MgrAudio.Play(gameObject, "fenrivex_aha", false, 1.0f);
        yield return new WaitForSeconds(0.6f);
        App.Mgr.MgrAudio.Play(gameObject, "fenrivex_water", false, 1.0f);
        yield return new WaitForSeconds(0.5f);
        App.Mgr.MgrAudio.Play(gameObject, "fenrivex_new_brand", false, 1.0f);

        yield return new WaitForSeconds(1.2f);
        App.Mgr.MgrAudio.Play(gameObject, "fenrivex_end", false, 1.0f);
        yield return new WaitForSeconds(0.3f);
        // Keeps the world x and z and lowers y by 15. The following 0.5 s wait matches the tween's
        // length.
        TweenPosition.Begin(_Calsafen, 0.5f, new Vector3(_Calsafen.transform.position.x, _Calsafen.transform.position.y - 15, _Calsafen.transform.position.z));
        yield return new WaitForSeconds(0.5f);

        // Starts about 3.8 s after Start begins (0.7 + 0.6 + 0.5 + 1.2 + 0.3 + 0.5).
        Application.LoadLevelAsync("Logo");
    }
}
