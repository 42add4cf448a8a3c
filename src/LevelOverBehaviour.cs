/*
 * Runs the level-complete screen. On start it records completion, credits any gold earned, works
 * out whether the earned stars beat the stored record, saves progress and starts an armature
 * animation. The armature's complete events then chain its clips by name. The buttons return,
 * replay or share. Sharing loads an image file in a coroutine and builds a share picture from it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DragonBonesDORSAVIK;
using UnityEngine.Networking;

public class LevelOverBehaviour : MonoBehaviour
{
	public UnityArmatureComponent armatureAnim;
	public Share shareCs;
	public GameObject obj;
	public AudioSource audioEffects;
	public AudioSource audioStar;
	private int newStar;
	private int levelId;

	void Start ()
	{
		// levelId is cached before LevelSceneHelper.LevelId may be reset to 0 below, so the gold
		// record, the saved progress and the share path still use the finished level.
		levelId=LevelSceneHelper.LevelId;
		if(!StudyProgressService.getInstance().CompleteGame(levelId))
		{
			LevelSceneHelper.LevelId=0;
			Debug.Log("firstCompleteLevel");
			StudyTimeService.getInstance().SetLastCompleteTime();
		}
		
		// The listener is registered before any Play call, so the first clip's completion already
		// reaches animationEventHandler.
		armatureAnim.AddEventListener("complete",animationEventHandler);
		AudioHelper.PlayAudio(audioEffects,"Level/levelover_open");

		if(LevelSceneHelper.Gold>0)
		{
			// The texture name carries the gold amount: Gold 5 loads
			// "Sprites/LevelGold/levelgold_5", which replaces the display of slot "sz".
			var texture=	Resources.Load<Texture2D>("Sprites/LevelGold/levelgold_" + LevelSceneHelper.Gold);
			var slot=armatureAnim.armature.GetSlot("sz");
			UnityFactory.factory.ReplaceSlotDisplay("levelover_star", armatureAnim.armatureName, "sz", "sz", slot,texture);
			GoldService.getInstance().AddRecord(AddGoldType.Game,LevelSceneHelper.Gold,levelId);
			Membership.Instance.Gold+=LevelSceneHelper.Gold;
		}
		// newStar keeps the earned stars only when they beat the stored record or no record
		// exists, and is 0 otherwise. For example, stored 2 and earned 3 gives 3, while stored 3
		// and earned 2 gives 0.
		newStar=0;
		int star=LevelSceneHelper.Star;
		StudyProgressInfo info=StudyProgressService.getInstance().GetProgress(levelId);
		if (info != null)
		{
			if (star > info.Star)
			{
				newStar=star;
			}
		} else
		{
			newStar=star;
		}
		// Progress is written even when newStar is 0.
		StudyProgressService.getInstance().UpdateProgressForLevel(levelId, StudyType.Game, 1, newStar);

		if(newStar==0)
		{
			armatureAnim.animation.Play("8");
		} else
		{
			armatureAnim.animation.Play("1");
		}
		
	}

	/// <summary>
	/// Each finished clip picks the next one. Clips "3", "5", "7" and "9" have no branch, so the
	/// chain stops on them. newStar 3 runs 1,2,4,6,7 with three star sounds; 2 runs 1,2,4,5; 1 runs
	/// 1,2,3; 0 runs 8,9.
	/// </summary>
	void animationEventHandler(string type, EventObject eventObject)
	{
		if (type == EventObject.COMPLETE)
		{
		string animationName = eventObject.animationState.name;
		if (animationName == "1")
		{
			armatureAnim.animation.Play("2");
			AudioHelper.PlayAudio(audioStar, "Level/levelover_star");
		} else if (animationName == "2")
		{
				if (newStar > 1)
				{
					armatureAnim.animation.Play("4");
					AudioHelper.PlayAudio(audioStar, "Level/levelover_star");
				}
				else
				{
					armatureAnim.animation.Play("3", 0);
				}
			} else if (animationName == "4")
			{
				if (newStar > 2)
				{
					armatureAnim.animation.Play("6");
					AudioHelper.PlayAudio(audioStar, "Level/levelover_star");
				}
				else
				{
					armatureAnim.animation.Play("5", 0);
				}
			} else if (animationName == "6")
			{
				armatureAnim.animation.Play("7", 0);
			} else if (animationName == "8")
			{
				armatureAnim.animation.Play("9", 0);
			}
		}
	}

	public void ClickReturn ()
	{
		LevelSceneHelper.ActionBack();
	}

	public void ClickRePlay ()
	{
		LevelSceneHelper.LoadFirstScene(null);
	}

	public void ClickShare ()
	{
		string path = LevelResService.getInstance().GetGamePath(levelId) + "Share/share.png";
		Debug.Log("ClickShare~~~" + path);
		StartCoroutine(LoadByWWW(path));
	}

	IEnumerator LoadByWWW(string path)
	{
		// The local path is turned into a file URL for UnityWebRequest, and the using block
		// disposes the request when the coroutine finishes.
		using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(PathHelper.AddFileProtocol(path)))
		{
			yield return request.SendWebRequest();

			// On failure only an error is logged and no share UI opens.
			if (request.isNetworkError || request.isHttpError)
				Debug.LogError("Error Downloading Texture2D" + request.error);
			else
			{
				Texture2D texture2D = UnityEngine.Networking.DownloadHandlerTexture.GetContent(request);
				Debug.Log("LoadByWWW texture2D=" + texture2D);

				// The prefab's "Canvas" child carries the GameShare component that composes the
				// picture into the save directory's GameShare/GameShare.png. That path is then
				// handed to the share UI.
				var gameShare = Instantiate(Resources.Load<GameObject>("Prefabs/Share/GameShare")).transform.Find("Canvas").GetComponent<GameShare>();
				string filePath = PathHelper.GetSaveDirectory() + "GameShare/";
				string fileName = "GameShare.png";
				if (texture2D != null && gameShare != null)
				{
					gameShare.SyntheticGameShareImage(texture2D, filePath, fileName);
				}
				shareCs.ShowShareImageUI(obj, filePath + fileName);
			}
		}
	}

}
