/*
 * Turns a GameObject with a 3D or 2D collider into a clickable button driven by Unity's
 * EventSystem. Start makes sure an EventTrigger, a matching physics raycaster on the main camera
 * and an EventSystem with a StandaloneInputModule exist. It then registers five pointer handlers
 * that tint every Renderer on the object and its children, or shrink the object slightly on press.
 * A click fires ClickEvent, and further clicks are ignored until Update has counted touch_interal
 * seconds. Update also applies Interactable and IgnoreUI changes made after Start, and IgnoreUI
 * switches the listed GraphicRaycasters' blocking mode, which is reset on disable or destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Events = UnityEngine.Events;

public class TriggerButtonComponent : MonoBehaviour {
	/// <summary>
	/// Invoked on a click only while Interactable is true and no cooldown is running.
	/// </summary>
	public Events.UnityEvent ClickEvent;
    public Color normalColor = new Color(1, 1, 1, 1);//普通状态下的颜色
    public Color enterColor = new Color(245/255.0f, 245 / 255.0f, 245 / 255.0f, 1);//鼠标指针在按钮区域时的颜色
    public Color pressdownColor = new Color(200 / 255.0f, 200 / 255.0f, 200 / 255.0f, 1);//鼠标指针点下时的颜色
    public Color disableColor = new Color(200 / 255.0f, 200 / 255.0f, 200 / 255.0f, 0.5f);//失能时的颜色
    public enum ColliderType {
		_Collider, 
		_Collider2D
	}
    /// <summary>
    /// Raycasters set to block on all physics objects while IgnoreUI is true, and to None
    /// otherwise.
    /// </summary>
    [HideInInspector]
    public List<GraphicRaycaster> blockGraphic = new List<GraphicRaycaster>();
	public ColliderType RayCasterType;
	public bool feedback = true;
    public bool scaleAnim = false;
	public bool Interactable = true;      //是否可点击的
    public bool IgnoreUI = false;
	/// <summary>
	/// Cooldown in seconds after each click, during which further clicks are dropped. Update
	/// advances it with Time.deltaTime.
	/// </summary>
	public float touch_interal = 0.2f;
	private Vector3 origin_scale;
	private bool isDelay = false;
	private float current_time;
	/// <summary>
	/// These hold the state last painted or applied, so Update reacts only to changes.
	/// </summary>
	private bool appliedInteractable = false;
    private bool appliedIgnoreUI = false;
    private bool isEnter = false;
	void Start () {
		// The EventTrigger must exist before its triggers list is replaced below.
		if(!transform.GetComponent<EventTrigger>())
			gameObject.AddComponent<EventTrigger>();

		// The raycaster must match the collider kind, since PhysicsRaycaster hits Collider and
		// Physics2DRaycaster hits Collider2D. Camera.main must exist, that is, a camera tagged
		// MainCamera.
		if(RayCasterType == ColliderType._Collider)
		{
			if(!Camera.main.GetComponent<PhysicsRaycaster>())
				Camera.main.gameObject.AddComponent<PhysicsRaycaster>();
		}else{
			if(!Camera.main.GetComponent<Physics2DRaycaster>())
				Camera.main.gameObject.AddComponent<Physics2DRaycaster>();
		}

		//检验是否有EventSystem，否则会错误
		if(!GameObject.Find("TriggerButtonObject"))
		{
            if (FindObjectsOfType<EventSystem>().Length == 0)
            {
                // The new EventSystem gets an input module only if none exists anywhere in the
                // scene.
                GameObject obj = new GameObject("TriggerButtonObject", typeof(EventSystem));
                if (FindObjectsOfType<StandaloneInputModule>().Length == 0)
                {
                    obj.AddComponent(typeof(StandaloneInputModule));
                }
            }
            else
            {
                if (FindObjectsOfType<StandaloneInputModule>().Length == 0)
                {
                    // An EventSystem already exists but has no input module, so one is added to it.
                    FindObjectOfType<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();
                }
            }
		}

		EventTrigger mTrigger= transform.GetComponent<EventTrigger>();
		// Replacing the list drops any entries configured in the Inspector, so these five handlers
		// are the only ones.
		mTrigger.triggers = new List<EventTrigger.Entry>();

		EventTrigger.Entry enter = new EventTrigger.Entry();
		enter.eventID = EventTriggerType.PointerEnter;
		enter.callback.AddListener(OnPointerEnter);
		mTrigger.triggers.Add(enter);

		EventTrigger.Entry click = new EventTrigger.Entry( );
		click.eventID = EventTriggerType.PointerClick;
		click.callback.AddListener(OnPointerClick);
		mTrigger.triggers.Add(click);

		EventTrigger.Entry down = new EventTrigger.Entry();
		down.eventID = EventTriggerType.PointerDown;
		down.callback.AddListener(OnPointerDown);
		mTrigger.triggers.Add(down);

		EventTrigger.Entry up = new EventTrigger.Entry();
		up.eventID = EventTriggerType.PointerUp;
		up.callback.AddListener(OnPointerUp);
		mTrigger.triggers.Add(up);

		EventTrigger.Entry exit = new EventTrigger.Entry();
		exit.eventID = EventTriggerType.PointerExit;
		exit.callback.AddListener(OnPointerExit);
		mTrigger.triggers.Add(exit);

		// A missing collider only logs a message. The component stays active, but raycasts never
		// reach it.
		if(RayCasterType == ColliderType._Collider)
		{
			if(!gameObject.GetComponent<Collider>())
			{
				Debug.Log("未添加Collider，button不会响应");
			}
		}else{
			if(!gameObject.GetComponent<Collider2D>())
			{
				Debug.Log("未添加Collider2D，button不会响应");
			}
		}
		// Press scaling is relative to the scale captured here, and release restores exactly this
		// value.
		origin_scale = transform.localScale;

		if(!Interactable)
		{
			Renderer ren = gameObject.GetComponent<Renderer>();
			if(ren != null)
			{
				ren.material.color = disableColor;
			}
			Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
			foreach(Renderer rener in rens)
			{
				rener.material.color = disableColor;
			}
			// When Interactable is true, appliedInteractable stays false, so the first Update sees
			// a mismatch and paints normalColor.
			appliedInteractable = Interactable;
		}

        if (IgnoreUI)
        {
            foreach (GraphicRaycaster graphic in blockGraphic)
            {
                graphic.blockingObjects = GraphicRaycaster.BlockingObjects.All;
            }
        }
        appliedIgnoreUI = IgnoreUI;
	}

	public void OnPointerClick(BaseEventData eventData){
		// isDelay blocks repeat clicks until Update clears it.
		if(Interactable && !isDelay && ClickEvent!=null)
		{
			isDelay = true;
			ClickEvent.Invoke();
		}
	}


	public void OnPointerDown(BaseEventData eventData)
	{
		if(Interactable)
		{
			if(scaleAnim)
			{
				// Shrinks x and y by a fixed 0.02 rather than a ratio, e.g. scale 1 becomes 0.98,
				// and z is unchanged. scaleAnim takes priority over color feedback.
				gameObject.transform.localScale = new Vector3(origin_scale.x-0.02f,origin_scale.y-0.02f,origin_scale.z);
			}else if(feedback)
			{
				Renderer ren = gameObject.GetComponent<Renderer>();
				if(ren != null)
				{
					ren.material.color = pressdownColor;
				}
				Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
				foreach(Renderer rener in rens)
				{
					rener.material.color = pressdownColor;
				}
			}
		}
	}

	public void OnPointerEnter(BaseEventData eventData)
	{
		// The hover tint applies whenever the button is Interactable, regardless of feedback.
		if(Interactable)
		{
			Renderer ren = gameObject.GetComponent<Renderer>();
			if(ren != null)
			{
				ren.material.color = enterColor;
			}
			Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
			foreach(Renderer rener in rens)
			{
				rener.material.color = enterColor;
			}
		}
	}

	public void OnPointerExit(BaseEventData eventData)
	{
		if(Interactable)
		{
			Renderer ren = gameObject.GetComponent<Renderer>();
			if(ren != null)
			{
				ren.material.color = normalColor;
			}
			Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
			foreach(Renderer rener in rens)
			{
				rener.material.color = normalColor;
			}
		}
	}

	public void OnPointerUp(BaseEventData eventData)
	{
		// The scale is restored even if the button became non-interactable during the press, so a
		// shrink from OnPointerDown is not left behind.
		if(Interactable || scaleAnim)
		{
			if(scaleAnim)
			{
				gameObject.transform.localScale = origin_scale;
			}else if(feedback)
			{
				Renderer ren = gameObject.GetComponent<Renderer>();
				if(ren != null)
				{
					// Release tints with enterColor; normalColor returns only on OnPointerExit.
					ren.material.color = enterColor;
				}
				Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
				foreach(Renderer rener in rens)
				{
					rener.material.color = enterColor;
				}
			}
		}
	}

	void Update(){
		if(isDelay)
		{
			// With touch_interal 0.2 and 0.05 s frames, current_time reaches 0.05, 0.10, 0.15 and
			// 0.20, and the next frame resets it, so clicks resume after about five frames.
			if(current_time < touch_interal)
			{
				current_time+=Time.deltaTime;
			}else
			{
				current_time = 0;
				isDelay = false;
			}
		}

		// Repaints only when Interactable differs from the last applied state. Disabling paints
		// disableColor, and enabling paints normalColor even if the pointer is over the object.
		if(Interactable != appliedInteractable)
		{
			if(!Interactable)
			{
				Renderer ren = gameObject.GetComponent<Renderer>();
				if(ren != null)
				{
					ren.material.color = disableColor;
				}
				Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
				foreach(Renderer rener in rens)
				{
					rener.material.color = disableColor;
				}
				appliedInteractable = Interactable;
			}else
			{
				Renderer ren = gameObject.GetComponent<Renderer>();
				if(ren != null)
				{
					ren.material.color = normalColor;
				}
				Renderer[] rens = transform.GetComponentsInChildren<Renderer>();
				foreach(Renderer rener in rens)
				{
					rener.material.color = normalColor;
				}
				appliedInteractable = Interactable;
			}
		}

        // FixGraphic runs only when IgnoreUI has changed since it was last applied.
        if (IgnoreUI != appliedIgnoreUI)
        {
            FixGraphic(IgnoreUI);
            appliedIgnoreUI = IgnoreUI;
        }
	}




    void FixGraphic(bool value)
    {
        // All makes 2D and 3D physics objects block the listed raycasters' UI hits, and None
        // removes that blocking.
        if (value)
        {
            foreach (GraphicRaycaster graphic in blockGraphic)
            {
                graphic.blockingObjects = GraphicRaycaster.BlockingObjects.All;
            }
        }
        else
        {
            foreach (GraphicRaycaster graphic in blockGraphic)
            {
                graphic.blockingObjects = GraphicRaycaster.BlockingObjects.None;
            }
        }
    }

    private void OnDestroy()
    {
        // Resetting to None here and in OnDisable keeps the listed raycasters from staying in
        // blocking mode once this button is gone or inactive.
        FixGraphic(false);
    }

    private void OnDisable()
    {
        FixGraphic(false);
    }
}
