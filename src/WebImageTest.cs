/*
 * An on-screen "doit" button sets a flag that the next Update consumes, logging the time and
 * starting grabImage, which downloads the image at url and, without an error, puts it on this
 * object's GUITexture.
 */
using UnityEngine;
using System;

using System.Collections;

public class WebImageTest : MonoBehaviour {

    public string url = "http://images.earthcam.com/ec_metros/ourcams/fridays.jpg";

    private bool doRequest;

    void Update() {
        if(doRequest) {
            Debug.Log(DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
            StartCoroutine("grabImage");
            doRequest = false;
        }
    }

    void OnGUI() {
        if(GUI.Button(new Rect(10,10,100,40), "doit")) {
            doRequest = true;
        }
    }

    IEnumerator grabImage() {
        WWW www = new WWW(url);

        yield return www;

        Debug.Log(www.size);

        if(www.error == null)
            GetComponent<GUITexture>().texture = www.texture;

        Debug.Log(www.bytes.Length);
    }
}
