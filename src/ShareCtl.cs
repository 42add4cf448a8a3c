/*
 * Runs the screen shown after a recording, where the user can keep or leave it. Start wires the
 * buttons. Save and back ask for confirmation when nothing has been saved yet, then clear the
 * saved per-page wav files and copy the temp folder over them. Both then start WaitFortime, which
 * deletes the temp files, hides the loading box and acts on a type code. Type 2 stays on the
 * screen, and type 3 returns to the MyWord scene. The level and totalPage fields pick the folders
 * and the page files p0…p(totalPage-1).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShareCtl : MonoBehaviour
{
    public GameObject shareBtn;
    public GameObject againReadBtn;
    public GameObject playBtn;
    public GameObject isSaveBtn;
    public GameObject goback;
    public Image isSaveImg;
    public ImageHC ihc;
    public List<Dictionary<string, string>> tokens = new List<Dictionary<string, string>>();
    /// <summary>
    /// Number of pages; the file loops visit p0.wav to p(totalPage-1).wav, and zero means no files
    /// are touched.
    /// </summary>
    public int totalPage;

    private int upLoadCount = 0;
    public Image hbIcon;
    /// <summary>
    /// Numbered suffix of both folders, BookRecord{level} and BookRecordTemp{level}.
    /// </summary>
    private int level;
    /// <summary>
    /// Once true, Save does nothing and back leaves without asking.
    /// </summary>
    public bool isSave = false;
    public Sprite hasSave;
    public Sprite noSave;

    // Use this for initialization
    void Start()
    {
        shareBtn.GetComponent<Button>().onClick.AddListener(shareBtnClick);
        againReadBtn.GetComponent<Button>().onClick.AddListener(againReadBtnClick);
        playBtn.GetComponent<Button>().onClick.AddListener(playBtnClick);
        isSaveBtn.GetComponent<Button>().onClick.AddListener(SaveBtnBtnClick);
        upLoadCount = 0;
        goback.GetComponent<Button>().onClick.AddListener(GobackClcik);
    }

    //点了保存返回
    public void GobackClcik()
    {
        // Unsaved: ask first, and cancelling does nothing. Saved: only clean up and leave.
        if (!isSave)
        {
            GameManager.Instance.ShowConfirmBox("是否覆盖", () =>
            {
                // e.g. level 2, totalPage 3 deletes BookRecord2/p0.wav, p1.wav and p2.wav under
                // persistentDataPath.
                for (int i = 0; i < totalPage; i++)
                {
                    string soundSavePath = Application.persistentDataPath + "/BookRecord" + level + "/p" + i + ".wav";
                    if (File.Exists(soundSavePath))
                    {
                        File.Delete(soundSavePath);
                    }
                }
                // The saved files are deleted first because the copy only overwrites files present
                // in the temp folder, so a page without a new recording would otherwise keep its
                // old one.
                CopyDirectory(Application.persistentDataPath + "/BookRecordTemp" + level+"/", Application.persistentDataPath + "/BookRecord" + level+"/");
                GameManager.Instance.ShowLoading("正在保存音频...");
                // Type 3 makes WaitFortime leave for the MyWord scene after cleanup.
                StartCoroutine(WaitFortime(3));
            }, () =>
            {
            });

        }
        else
        {
            StartCoroutine(WaitFortime(3));
        }
    }

    public void SaveBtnBtnClick()
    {
        if (!isSave)
        {
            GameManager.Instance.ShowConfirmBox("是否覆盖", () =>
            {
                for (int i = 0; i < totalPage; i++)
                {
                    string soundSavePath = Application.persistentDataPath + "/BookRecord" + level + "/p" + i + ".wav";
                    if (File.Exists(soundSavePath))
                    {
                        File.Delete(soundSavePath);
                    }
                }
                CopyDirectory(Application.persistentDataPath + "/BookRecordTemp" + level+"/", Application.persistentDataPath + "/BookRecord" + level+"/");
                // Marked saved before the wait, so a second press during the loading delay does
                // not ask again.
                isSave = true;
                GameManager.Instance.ShowLoading("正在保存音频...");
                // Type 2 keeps the user on this screen after cleanup.
                StartCoroutine(WaitFortime(2));
            }, () =>
            {
                return;
            });
        }
    }

    IEnumerator WaitFortime(int  type)
    {
        yield return new WaitForSeconds(0.5f);
        isSaveImg.sprite = hasSave;
        // Temp files are deleted after a half-second wait; this also runs on the saved back path,
        // where the temp folder may already be empty.
        for (int i = 0; i < totalPage; i++)
        {
            //删除录音文件
            string soundSavePath = Application.persistentDataPath + "/BookRecordTemp" + level + "/p" + i + ".wav";
            if (File.Exists(soundSavePath))
            {
                File.Delete(soundSavePath);
            }
        }
        GameManager.Instance.HideLoading();
        // Types 1 and 2 end here; 3 shows the back button and changes scene; 4 deactivates this
        // object.
        if (type == 1 || type == 2)
        {

        }
        else if (type == 3)
        {
            GameManager.Instance.ShowBtnBack();
            //返回到MyWord场景
            SceneManager.LoadScene("MyWord");
        }
        else if (type == 4)
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Recursively copies the files and subfolders of srcDir into tgtDir, overwriting files with
    /// the same name.
    /// </summary>
    public static void CopyDirectory(string srcDir, string tgtDir)
    {
        DirectoryInfo source = new DirectoryInfo(srcDir);
        DirectoryInfo target = new DirectoryInfo(tgtDir);

        // Throws when the target is the source or lies inside it, which would otherwise copy the
        // folder into itself during recursion.
        if (target.FullName.StartsWith(source.FullName, StringComparison.CurrentCultureIgnoreCase))
        {
            throw new Exception("父目录不能拷贝到子目录！");
        }

        // A missing source returns quietly before the target is created.
        if (!source.Exists)
        {
            return;
        }

        if (!target.Exists)
        {
            // The target is created before the emptiness check, so an empty source still leaves an
            // empty target folder.
            target.Create();
        }

        FileInfo[] files = source.GetFiles();
        DirectoryInfo[] dirs = source.GetDirectories();

        if (files.Length == 0 && dirs.Length == 0)
        {
            Debug.Log("当前项目中Arts\\Scenes文件夹为空");
            return;
        }

        for (int i = 0; i < files.Length; i++)
        {
            File.Copy(files[i].FullName, Path.Combine(target.FullName, files[i].Name), true);
        }

        for (int i = 0; i < dirs.Length; i++)
        {
            // Each subfolder is copied by a recursive call into the matching subfolder of the
            // target.
            CopyDirectory(dirs[i].FullName, Path.Combine(target.FullName, dirs[i].Name));
        }
    }

    private void playBtnClick()
    {

    }

    private void againReadBtnClick()
    {

    }

    private void shareBtnClick()
    {

    }

    private System.Collections.IEnumerator getwindowresult(byte[] imgData)
    {
        yield return new WaitForSeconds(0.8f);
    }

    public static void OutputRt(Texture2D png, int idx = 0)
    {

    }

    /// <summary>
    /// The corner selector accepted by TextureOverlay.
    /// </summary>
    public enum WaterMarkConrner
    {
        uperLeft, uperRight, lowerLeft, lowerRight
    }

    public static Texture2D TextureOverlay(Texture2D backTextrue, Texture2D upTeture, WaterMarkConrner w, Vector2 dis)
    {
        return backTextrue;
    }

    private void UploadRecord()
    {

    }

    private void Update()
    {

    }
}
