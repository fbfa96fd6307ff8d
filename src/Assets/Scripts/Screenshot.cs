/*
 * Renders this camera once into a 600 by 400 off-screen texture at the end of a frame and reads
 * the pixels back. It saves them as PNG in ./Maps/Miniatures/ under the Settings map name plus the
 * IdleScript map ID. MapsGestion loads thumbnails from that same name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Screenshot : MonoBehaviour
{
    new public Camera camera;

    // Start is called before the first frame update
    void Start()
    {
        camera = GetComponent<Camera>();
    }


    public void saveMapMinia()
    {
        StartCoroutine(CamCapture());
    }
    System.Collections.IEnumerator CamCapture()
    {
        yield return new WaitForEndOfFrame();//marche pas avec : yield return WaitForSeconds(0.1)
        string imagePath = GameObject.Find("Settings").GetComponent<Settings>().MapName + GameObject.Find("Map").GetComponent<IdleScript>().MapID;
        Camera camera = GetComponent<Camera>();
        RenderTexture myRenderTexture = new RenderTexture(600, 400, 24, RenderTextureFormat.ARGB32);
        myRenderTexture.antiAliasing = 4;
        camera.targetTexture = myRenderTexture;
        // ReadPixels copies from the active render texture, so it is set before the read and
        // cleared after.
        RenderTexture.active = myRenderTexture;
        camera.Render();

        Texture2D image = new Texture2D(600, 400, TextureFormat.ARGB32, false, true);
        image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
        image.Apply();
        RenderTexture.active = null;
        var bytes = image.EncodeToPNG();
        camera.targetTexture = null;

        // The encoded bytes are written on a separate thread after a 100 ms pause, keeping the
        // disk write off the main thread.
        new System.Threading.Thread(() =>
        {
            System.Threading.Thread.Sleep(100);
            System.IO.File.WriteAllBytes("./Maps/Miniatures/" + imagePath + ".png", bytes);
        }).Start();
    }

    int width = 1080;
    int height = 1920;
    int depth = -10;
}
