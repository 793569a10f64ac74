/*
 * Shows a square splash image centred on screen. It registers itself with the Loader on Main
 * Camera in Start, which makes Loader defer GoGo. Once hasResLoaded is set, it waits 40 fixed
 * steps, then calls GoGo and destroys itself.
 */
using UnityEngine;

public class LoaderSplash : MonoBehaviour {
    private GUITexture img;
    private Loader loader;
    private bool isGame = false;
    private int count = 40;
    public bool hasResLoaded = false;

    void Start() {
        img = this.GetComponent<GUITexture>();
        // Square of the screen height, centred horizontally; a 1280x720 screen gives x 280 and
        // width 720.
        img.pixelInset = new Rect((Screen.width - Screen.height) / 2f, 0, Screen.height, Screen.height);

        loader = GameObject.Find("Main Camera").GetComponent<Loader>();

        if (loader != null)
        {
            loader.LoaderSplash = this;
        }
    }
    void FixedUpdate()
    {
        if (isGame)
        {

        }

        if (hasResLoaded)
        {
            if (count > 0)
            {
                count --;
            }
            else
            {
                if (loader != null)
                {
                    loader.GoGo();
                    // Cleared after the call, so GoGo is never called twice even if FixedUpdate
                    // runs again before destruction.
                    loader = null;
                    Destroy(gameObject);
                }
            }
        }
    }
}
