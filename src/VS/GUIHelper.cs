/*
 * Singleton helper for Camera.main conversions between world, viewport and screen coordinates,
 * plus one that places a UI transform in screen pixels relative to a UIRoot given to Init.
 */
using UnityEngine;

public sealed class GUIHelper
{
	private static readonly GUIHelper _instance = new GUIHelper();
	
	public static GUIHelper Instance
	{
		get { return _instance; }
	}
	
	static UIRoot m_uiRoot;
	
	private GUIHelper() {}
	
	public void Init(UIRoot uiRoot)
	{
		m_uiRoot = uiRoot;
	}

	public static Vector2 ViewportCoordinateFromWorld(Vector3 worldCoordinate)
	{
		Vector3 viewportCoordinate = Camera.main.WorldToViewportPoint(worldCoordinate);
		
		return new Vector2(viewportCoordinate.x, viewportCoordinate.y);
	}
	
	public static Vector3 WorldCoordinateFromViewport(float x, float y)
	{
		return Camera.main.ViewportToWorldPoint(new Vector3(x,y,0));
	}

	public static Vector3 WorldCoordinateFromGUI(float x, float y)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(x,y,0));
	}

	public static Vector2 GUICoordinateFromWorld(Vector3 worldCoordinate)
	{
		Vector3 guiCoordinate = Camera.main.WorldToScreenPoint(worldCoordinate);
		
		return new Vector2(guiCoordinate.x, guiCoordinate.y);
	}

	/// <summary>
	/// Needs Init to have set the shared static m_uiRoot. MultiplyVector ignores translation, so
	/// only the offset from the root matters, and y is flipped around the screen centre: an offset
	/// of (10, 20) on an 800 by 600 screen gives (410, 280).
	/// </summary>
	public static Vector2 GUICoordinateFromUIRoot(Transform transform)
	{
		Vector3 uiRootWorldPosition = m_uiRoot.transform.position;
		Vector3 uiRootLocalPosition = m_uiRoot.transform.worldToLocalMatrix.MultiplyVector(uiRootWorldPosition);
		
		Vector3 absolutePosTransform = m_uiRoot.transform.worldToLocalMatrix.MultiplyVector(transform.position);
		Vector3 relativePos = absolutePosTransform - uiRootLocalPosition;
		
		return new Vector2(Screen.width * .5f + relativePos.x, Screen.height * .5f - relativePos.y);
	}
}
