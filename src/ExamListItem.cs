/*
 * Draws one exam row in a list and switches its widgets between locked, downloadable, downloading
 * and ready. InitUI fills the title, index badge, thumbnail and best exam score, and
 * UpdateBtnStatus then picks the lock and download widgets from completion, VIP status and the
 * resource's download state. During a download the owner calls SetProgress and the SetDownload*
 * methods, and ClickItem passes ItemId to actionClick. Thumbnails come from a disk cache or the
 * network through coroutines that share the thumbFilePath field. Start must run before
 * SetProgress, because textProgress is looked up there.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class ExamListItem : MonoBehaviour {

   public Image imgThumb;
   public Image examLabelNum;
   public GameObject panelLock;
   public GameObject goLock;
   public GameObject goProgressBg;
   public Image imgProgress;
   public GameObject goDownload;
   public Text textTitle;
   public GameObject goLoading;
   public GameObject imgThumbLock;
   public GameObject goExamScoreBg;
   public Text examScore;
   public GameObject examScoreBg;

   /// <summary>
   /// Set by the owner and called with ItemId by ClickItem; while it is null, clicks do nothing.
   /// </summary>
   public Action<int> actionClick;
   /// <summary>
   /// Taken from ExamListInfo.LevelId in InitUI; UpdateBtnStatus uses it for the completion and VIP
   /// checks.
   /// </summary>
   int ItemId;
   /// <summary>
   /// Path of the thumbnail most recently asked for by SetImage; DownloadImage compares it with its
   /// own saved path before showing a picture.
   /// </summary>
   string thumbFilePath;
   Text textProgress;

   // Use this for initialization
   void Start () {
      // Found by child name under goProgressBg, so renaming the "text_size" child breaks
      // SetProgress.
      textProgress = goProgressBg.transform.Find("text_size").GetComponent<Text>();
   }

   // Update is called once per frame
   void Update () {
      
   }

   /// <summary>
   /// Of the state methods shown, only SetDownloadError hides goLoading again.
   /// </summary>
   public void SetLoading(){
      goLoading.SetActive(true);
      goProgressBg.SetActive(false);
      goDownload.SetActive(false);
   }

   /// <summary>
   /// progress goes straight into fillAmount, which uses a 0 to 1 range; the two lengths are byte
   /// counts.
   /// </summary>
   public void SetProgress(float progress, int downloadLength, int totalLength){
      imgProgress.fillAmount = progress;
      // Divides by 1,000,000, not 1,048,576, so 2,500,000 of 10,000,000 bytes shows as
      // "2.5/10.0MB".
      float nowsize = downloadLength / 1000000f;
      float totalsize = totalLength / 1000000f;
      textProgress.text = nowsize.ToString("0.0") + "/" + totalsize.ToString("0.0") + "MB";
   }

   public void InitUI(ExamListInfo examListInfo,string index)
   {
      ItemId = examListInfo.LevelId;
      textTitle.text = examListInfo.Name;
      SetImage(examListInfo.Thumb, imgThumb);
      // index "3" loads "Sprites/ExamList/num3"; if that sprite does not exist, Resources.Load
      // returns null and the badge gets no sprite.
      Sprite indexSprite = Resources.Load<Sprite>("Sprites/ExamList/num" + index);
      examLabelNum.sprite = indexSprite;
      // SceneId must be an integer string, or int.Parse throws.
      var progress = StudyProgressService.getInstance().GetProgress(int.Parse(examListInfo.SceneId));
      // Hidden first so that a reused row does not keep an older score; the score is shown only
      // when it is above zero.
      examScoreBg.SetActive(false);
      if (progress != null)
      {
         var score = progress.Exam;
         if (score > 0)
         {
            examScoreBg.SetActive(true);
            examScore.text = score.ToString();
         }
      }
   }

   /// <summary>
   /// Locks the row when ItemId's game is not complete, or when the user is not VIP and ItemId is
   /// not 1. For example, a completed ItemId 1 unlocks without VIP, but ItemId 2 stays locked until
   /// VIP. Unlocked rows then show the download button, the progress bar or nothing, based on
   /// resInfo.
   /// </summary>
   public void UpdateBtnStatus(ModuleResInfo resInfo)
   {
      var vip = Membership.GetInstance().Vip;
      if (!StudyProgressService.getInstance().CompleteGame(ItemId) || (!vip && ItemId != 1))
      {
         panelLock.SetActive(true);
         goLock.SetActive(true);
         goDownload.SetActive(false);
         goProgressBg.SetActive(false);
         examScoreBg.SetActive(false);
      }
      else
      {
         // A null resInfo is treated like a resource that was never downloaded.
         if (resInfo != null)
         {
            if (resInfo.DownloadStatus == DownloadStatus.DownloadComplete)
            {
               // Only the lock panel changes here; the score, progress and download widgets keep
               // whatever state they already had.
               panelLock.SetActive(false);
            }
            else
            {
               examScoreBg.SetActive(false);
               panelLock.SetActive(true);
               // Downloading shows the progress bar; every other unfinished status shows the
               // download button.
               if (resInfo.DownloadStatus == DownloadStatus.Downloading)
               {
                  goProgressBg.SetActive(true);
                  goDownload.SetActive(false);
               }
               else
               {
                  goProgressBg.SetActive(false);
                  goDownload.SetActive(true);
               }
            }
         }
         else
         {
            panelLock.SetActive(true);
            goProgressBg.SetActive(false);
            goDownload.SetActive(true);
         }
      }
   }

   public void SetDownloading(){
      Debug.Log("SetDownloading");
      goProgressBg.SetActive(true);
      goDownload.SetActive(false);
      // imgThumbLock covers the thumbnail while paused and is removed while downloading or once
      // complete.
      imgThumbLock.SetActive(false);
   }

   public void SetDownloadPause(){
      Debug.Log("SetDownloadPause");
      goProgressBg.SetActive(false);
      goDownload.SetActive(true);
      imgThumbLock.SetActive(true);
   }

   public void SetDownloadComplete(){
      Debug.Log("SetDownloadComplete");
      imgThumbLock.SetActive(false);
      goProgressBg.SetActive(false);
      goDownload.SetActive(false);
   }

   public void SetDownloadError(){
      Debug.Log("SetDownloadError");
      goProgressBg.SetActive(false);
      goDownload.SetActive(true);
      goLoading.SetActive(false);
   }

   public void ClickItem(){
      if (actionClick != null){
         actionClick(ItemId);
      }
   }

   /// <summary>
   /// The folder is created and thumbFilePath is updated before the empty-url check. So an empty
   /// url still replaces the wanted path, and any download still pending for an older url will no
   /// longer show its picture.
   /// </summary>
   public void SetImage(string url, Image image) {
      var folder = ExamListService.getInstance().GetThumbPath();
      thumbFilePath = ExamListService.getInstance().GetThumbFilePath(url);
      if (!Directory.Exists(folder)){
         Directory.CreateDirectory(folder);
      }
      if(string.IsNullOrEmpty(url)){
         return;
      }
      // A thumbnail already cached on disk is loaded from there; otherwise it is downloaded and
      // cached. Each download keeps the path it was started for, and shows its picture only while
      // the item still wants that path.
      if (!File.Exists(thumbFilePath)){
         StartCoroutine(DownloadImage(url, image));
      }else{
         StartCoroutine(LoadLocalImage(url,image));
      }
   }

   IEnumerator DownloadImage(string url, Image image) {
      // Saved now, because thumbFilePath can change while the request is waiting.
      var filePath = thumbFilePath;
      using (var request = new UnityEngine.Networking.UnityWebRequest(url)) {

         // The true argument keeps the texture readable, which EncodeToPNG needs.
         var texHandler = new UnityEngine.Networking.DownloadHandlerTexture(true);
         request.downloadHandler = texHandler;

         yield return request.SendWebRequest();
         if (string.IsNullOrEmpty(request.error)) {
            Texture2D texture = texHandler.texture;
            try{
               // The PNG goes to the saved path, so a later SetImage for the same url loads it
               // from disk. Encoding or write failures are swallowed, and the sprite is still
               // built and shown.
               var png = texture.EncodeToPNG();   
               File.WriteAllBytes(filePath, png);
            }catch(Exception){
            }
            // Uses the whole texture with a bottom-left pivot.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            // The item may have asked for another thumbnail in the meantime; the picture is
            // applied only if the path still matches.
            if (sprite != null && image != null && filePath == thumbFilePath) {
                  image.sprite = sprite;
            }
         };
      }
   }

   IEnumerator LoadLocalImage(string url, Image image) {
      // The file protocol lets UnityWebRequest read the cached PNG from local storage.
      var localPath = PathHelper.AddFileProtocol(thumbFilePath);
      using (var request = new UnityEngine.Networking.UnityWebRequest(localPath)) {
         var texHandler = new UnityEngine.Networking.DownloadHandlerTexture(true);
         request.downloadHandler = texHandler;
         yield return request.SendWebRequest();
         if (string.IsNullOrEmpty(request.error) && image != null) {
            Texture2D texture = texHandler.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            image.sprite = sprite;
         };
      }
   }
}
