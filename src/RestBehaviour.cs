using UnityEngine;

/// <summary>
/// Play time is reset only after the parental gate passes; no action is given for the other case.
/// </summary>
public class RestBehaviour : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnClickCancel()
	{
		GameManager.Instance.ShowParentalgate(() =>
		{
			StudyTimeService.getInstance().ResetPlayTime();
		}, null);

	}
}
