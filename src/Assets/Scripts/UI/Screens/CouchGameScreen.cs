/*
 * Base class for menu screens that slide on and off by tweening their root transform's world
 * position with HOTween. Initialize records the starting world position of the root and every
 * child; TransitionIn resets the root to that position and tweens it in from an off-screen point,
 * while TransitionOut tweens it out to one. ConstructParms ties visibility to the tweens, showing
 * a screen when its entry starts and hiding it when its exit ends. The static InitUI and ResizeUI
 * fit the interface to the screen by clamping the aspect ratio to between 4:3 and 16:9, adding
 * letterbox bars and scaling to the clamped height.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using GameAnalyticsSDK;

#region CouchGameScreen class
public abstract class CouchGameScreen : MonoBehaviour
{
	/// <summary>
	/// Pixel size of the clamped play area, set by InitUI; ResizeUI reads s_height, so InitUI must
	/// run first or the scale comes out as zero.
	/// </summary>
	public static float s_width;
	public static float s_height;

	public bool isEnabled { get; protected set; }

	protected List<UILabel> m_screenText;
	protected List<UIButton> m_screenButtons;
	
	// store initial transform positions to calculate movements relative to original positions
	protected Dictionary<Transform, Vector3> m_startingWorldPositions;

	#region Virtuals
	/// <summary>
	/// Must run before any TransitionIn, because those methods index
	/// m_startingWorldPositions[transform] to reset the root.
	/// </summary>
	public virtual void Initialize()
	{
		m_startingWorldPositions = new Dictionary<Transform, Vector3>();
		// GetComponentsInChildren also returns this object's own Transform, so the ContainsKey
		// check skips that repeat, which Add would reject; children inactive at this point are not
		// returned.
		m_startingWorldPositions.Add(transform, transform.position);

		Transform[] components = GetComponentsInChildren<Transform>();

		foreach(Transform t in components)
		{
			if(!m_startingWorldPositions.ContainsKey(t))
			{
				m_startingWorldPositions.Add(t, t.position);
			}
		}

		Array.Clear(components, 0, components.Length);
	}

	/// <summary>
	/// Keeps the isEnabled flag and the GameObject's active state in step; subclasses can override
	/// Show and Hide.
	/// </summary>
	public virtual void Enable(bool enable)
	{
		isEnabled = enable;
		if(enable)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	#region Transitions
	public virtual void TransitionIn(TransitionInType transitionType, float transitionTime, float transitionDelay = 0f)
	{
		TransitionIn(transitionType, transitionTime, transitionDelay, null);
	}

	public virtual void TransitionIn(TransitionInType transitionType, float transitionTime, float transitionDelay, Action callback)
	{
		// Kills any tween still running on this transform so the new transition starts alone; a
		// transition type with no matching case does nothing.
		if(HOTween.IsTweening(transform))
		{
			HOTween.Kill(transform);
		}

		switch(transitionType)
		{
			case TransitionInType.IN_FROM_RIGHT:
			{
				TransitionInRight(transitionTime, transitionDelay, callback);
				break;
			}
			case TransitionInType.IN_FROM_LEFT:
			{
				TransitionInLeft(transitionTime, transitionDelay, callback);
				break;
			}
			case TransitionInType.IN_FROM_TOP:
			{
				TransitionInTop(transitionTime, transitionDelay, callback);
				break;	
			}
			case TransitionInType.IN_FROM_BOTTOM:
			{
				TransitionInBottom(transitionTime, transitionDelay, callback);
				break;	
			}
		}
	}

	public virtual void TransitionOut(TransitionOutType transitionType, float transitionTime, float transitionDelay = 0f)
	{
		TransitionOut(transitionType, transitionTime, transitionDelay, null);
	}

	public virtual void TransitionOut(TransitionOutType transitionType, float transitionTime, float transitionDelay, Action callback)
	{
		if(HOTween.IsTweening(transform))
		{
			HOTween.Kill(transform);
		}
		
		switch(transitionType)
		{
			case TransitionOutType.OUT_TO_RIGHT:
			{
				TransitionOutRight(transitionTime, transitionDelay, callback);
				break;
			}
			case TransitionOutType.OUT_TO_LEFT:
			{
				TransitionOutLeft(transitionTime, transitionDelay, callback);
				break;
			}
			case TransitionOutType.OUT_TO_TOP:
			{
				TransitionOutTop(transitionTime, transitionDelay, callback);
				break;	
			}
			case TransitionOutType.OUT_TO_BOTTOM:
			{
				TransitionOutBottom(transitionTime, transitionDelay, callback);
				break;	
			}
		}
	}
	#endregion

	protected virtual void Show()
	{
		gameObject.SetActive(true);
	}
	protected virtual void Hide()
	{
		gameObject.SetActive(false);
	}
	#endregion
	
	#region Transitions
	/// <summary>
	/// Entering screens are enabled when the tween starts and run the caller's callback when it
	/// ends. Leaving screens are disabled when the tween ends and then run the callback, so the
	/// callback sees the screen already hidden.
	/// </summary>
	private TweenParms ConstructParms(bool isEnableTransition, Vector3 targetPosition, float delay, Action callback)
	{
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("position", targetPosition);
		tweenParms.Ease(EaseType.EaseOutBack);
		tweenParms.Delay(delay);
		if(isEnableTransition)
		{
			tweenParms.OnStart(()=>{
				Enable(true);
			});
			if(callback != null) tweenParms.OnComplete(callback);
		}
		else
		{
			tweenParms.OnComplete(()=>{
				Enable(false);
				if(callback != null) callback();
			});
		}
		
		return tweenParms;
	}

	protected virtual void TransitionInRight(float time, float delay, Action callback)
	{
		// HOTween.From tweens from the given value back to the current one, so resetting to the
		// stored start first makes that the destination. The start point is half a screen width
		// past the right edge: an edge at x 3 with width 6 gives x 6.
		Vector3 worldPosition = new Vector3(CouchGameMain.ScreenLocalTopRight.x + CouchGameMain.ScreenWorldWidth * 0.5f, 0, 0);
		transform.position = m_startingWorldPositions[transform];
		HOTween.From(transform, time, ConstructParms(true, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionInLeft(float time, float delay, Action callback)
	{
		Vector3 worldPosition = new Vector3(CouchGameMain.ScreenWorldBottomLeft.x - CouchGameMain.ScreenWorldWidth * 0.5f, 0, 0);
		transform.position = m_startingWorldPositions[transform];
		HOTween.From(transform, time, ConstructParms(true, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionInTop(float time, float delay, Action callback)
	{		
		// The vertical variants use x = 0 and a point half a screen height beyond the top or
		// bottom edge.
		Vector3 worldPosition = new Vector3(0, CouchGameMain.ScreenWorldTopRight.y + CouchGameMain.ScreenWorldHeight * 0.5f, 0);
		transform.position = m_startingWorldPositions[transform];
		HOTween.From(transform, time, ConstructParms(true, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionInBottom(float time, float delay, Action callback)
	{
		Vector3 worldPosition = new Vector3(0, CouchGameMain.ScreenWorldBottomLeft.y - CouchGameMain.ScreenWorldHeight * 0.5f, 0);
		
		transform.position = m_startingWorldPositions[transform];
		HOTween.From(transform, time, ConstructParms(true, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionOutRight(float time, float delay, Action callback)
	{
		// Exits tween from wherever the root is now, so no reset is needed; the targets match the
		// points used by the entering tweens.
		Vector3 worldPosition = new Vector3(CouchGameMain.ScreenLocalTopRight.x + CouchGameMain.ScreenWorldWidth * 0.5f, 0, 0);
		
		HOTween.To(transform, time, ConstructParms(false, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionOutLeft(float time, float delay, Action callback)
	{
		Vector3 worldPosition = new Vector3(CouchGameMain.ScreenWorldBottomLeft.x - CouchGameMain.ScreenWorldWidth * 0.5f, 0, 0);
		
		HOTween.To(transform, time, ConstructParms(false, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionOutTop(float time, float delay, Action callback)
	{
		Vector3 worldPosition = new Vector3(0, CouchGameMain.ScreenWorldTopRight.y + CouchGameMain.ScreenWorldHeight * 0.5f, 0);
		
		HOTween.To(transform, time, ConstructParms(false, worldPosition, delay, callback));
	}
	
	protected virtual void TransitionOutBottom(float time, float delay, Action callback)
	{
		Vector3 worldPosition = new Vector3(0, CouchGameMain.ScreenWorldBottomLeft.y - CouchGameMain.ScreenWorldHeight * 0.5f, 0);
		
		HOTween.To(transform, time, ConstructParms(false, worldPosition, delay, callback));
	}
	#endregion

	public static void InitUI(UITexture aspectBoundaries)
	{
		// new interface code where the interface will always remain fixed and the aspect ratio of the screen will adjust around it accordingly
		// letter widths assume a reference screen size of 640x960 or VGA for first generation iPhone and third gen iPod touch
		float ratio = (float) Screen.width/ (float) Screen.height;
		float maxRatio = 16f/9f;
	    float minRatio = 4f/3f;
		bool isTooWide = ratio > maxRatio;
		bool isTooNarrow = ratio < minRatio;
		
		// for calculations we need to use the adjusted AND unadjusted ratio
		// adjusted ratio is what must be used to normalize the width and height of the letters
		// unadjusted ratio is used to calculate the x and y positions of our letters
		ratio = Mathf.Clamp(ratio, minRatio, maxRatio);
		// Too wide, e.g. 2436x1125: the ratio is clamped to 16/9, s_width = 1125 * 16/9 = 2000 and
		// the bars are ceil(436/2) = 218 px. Too narrow, e.g. 960x1440: s_height = 960 / (4/3) =
		// 720 and the bars are 360 px.
		s_width = isTooWide ? Screen.height*ratio : Screen.width;
		
		// calculate the height dependent on ratio
		s_height = isTooNarrow ? Screen.width/ratio : Screen.height;
		
		// set dimensions for aspect ratio boundaries object
		aspectBoundaries.width = Mathf.RoundToInt(s_width);
		aspectBoundaries.height = Mathf.RoundToInt(s_height);
		
		// Needs an active object named LetterboxPanel with children of these names;
		// GameObject.Find returns null otherwise and the next member access throws.
		if(isTooWide)
		{
			// disable and enable the appropriate render-ables
			Transform letterboxContainer = GameObject.Find("LetterboxPanel").transform;
			UITexture letterboxLeft = letterboxContainer.Find("LetterboxLeft").GetComponent<UITexture>();
			UITexture letterboxRight = letterboxContainer.Find("LetterboxRight").GetComponent<UITexture>();
			
			NGUITools.SetActive(letterboxLeft.gameObject, true);
			NGUITools.SetActive(letterboxRight.gameObject, true);
			
			// new fixed letterbox sizes
			int letterboxWidth = Mathf.CeilToInt((Screen.width - s_width)/2);
			
			// set absolute anchoring points
			letterboxLeft.leftAnchor.absolute = -letterboxWidth;
			letterboxRight.rightAnchor.absolute = letterboxWidth;
			
			// The UV extent is the bar's pixel size divided by 512, so a 218x1125 bar covers about
			// 0.43 by 2.2 texture units.
			Rect letterboxUVRect = new Rect(0, 0, letterboxWidth/512f, s_height/512f);
			
			letterboxLeft.uvRect = letterboxUVRect;
			letterboxRight.uvRect = letterboxUVRect;
		}
		
		if(isTooNarrow)
		{
			// disable and enable the appropriate render-ables
			Transform letterboxContainer = GameObject.Find("LetterboxPanel").transform;
			UITexture letterboxTop = letterboxContainer.Find("LetterboxTop").GetComponent<UITexture>();
			UITexture letterboxBottom = letterboxContainer.Find("LetterboxBottom").GetComponent<UITexture>();
			
			NGUITools.SetActive(letterboxTop.gameObject, true);
			NGUITools.SetActive(letterboxBottom.gameObject, true);
			
			// new fixed letterbox sizes
			int letterboxHeight = Mathf.CeilToInt((Screen.height - s_height)/2);
			
			// set absolute anchoring points
			letterboxTop.topAnchor.absolute = letterboxHeight;
			letterboxBottom.bottomAnchor.absolute = -letterboxHeight;
			
			Rect letterboxUVRect = new Rect(0, 0, s_width/512f, letterboxHeight/512f);
			
			letterboxTop.uvRect = letterboxUVRect;
			letterboxBottom.uvRect = letterboxUVRect;
		}
	}

	public static void ResizeUI(Transform tForm)
	{
		// Scales by s_height against a 640 reference and multiplies the current y scale, so
		// repeated calls compound; s_height 1280 with scale 1 gives 2.
		float scale = s_height/640f*tForm.localScale.y;
		tForm.localScale = new Vector3(scale, scale);
	}
}
#endregion
