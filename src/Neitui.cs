/*
 * Shows a promotional image panel whose content comes from the Android activity's getImageUrl.
 * show parses the reply, loadImg downloads the image and reveals the panel only on success, and
 * getBtnClick opens the parsed link. Each failure path, and show(false), ends in closeBtnClick,
 * which stops any load and hides the panel.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Neitui : MonoBehaviour
{

    public Image img;
    public GameObject closeBtn;
    public GameObject getBtn;
    private string imgUrl = string.Empty;
    private string pathUrl = string.Empty;
    private string neituiUrl = string.Empty;
    private bool showCloseBtn = true;

    void Start()
    {

    }

    public void show(bool b)
    {
        // Cleared so that an empty or "0" reply closes the panel instead of reusing the previous
        // image.
        imgUrl = string.Empty;
        pathUrl = string.Empty;
        if (b)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            neituiUrl = jo.Call<string>("getImageUrl");//获取图片
            jo.Dispose();
            jc.Dispose();
            if (neituiUrl != "0")
            {
                // Expects three fields; for example "a.png|b|0" gives image a.png, link b and a
                // hidden close button.
                string[] neituiUrlArray = neituiUrl.Split('|');
                imgUrl = neituiUrlArray[0];
                pathUrl = neituiUrlArray[1];
                showCloseBtn = neituiUrlArray[2] != "0";
            }
            if (imgUrl != string.Empty)
            {
                StartCoroutine(loadImg(imgUrl));
            }
            else
            {
                closeBtnClick();
            }
        }
        else
        {
            closeBtnClick();
        }
    }

    IEnumerator loadImg(string url)
    {
        // Everything stays hidden while the download runs.
        img.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        getBtn.SetActive(false);
        WWW www = new WWW(url);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            img.gameObject.SetActive(true);
            img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            this.gameObject.SetActive(true);
            closeBtn.gameObject.SetActive(true);
            getBtn.SetActive(true);
            // Overrides the activation above, so the third field alone decides whether the close
            // button shows.
            closeBtn.SetActive(showCloseBtn);
        }
        else
        {
            closeBtnClick();
        }
    }

    public void getBtnClick()
    {
        Application.OpenURL(pathUrl);
    }

    public void closeBtnClick()
    {
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }
}
