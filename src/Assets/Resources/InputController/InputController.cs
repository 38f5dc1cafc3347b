/*
 * Maps action codes to input actions loaded from a resource asset and answers input queries
 * through static lookups. Init must run before any query, because every query reads the table it
 * builds; an unknown code logs a warning and returns false or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputController : MonoBehaviour {

	/// <summary>
	/// Lookup table from each action code to its action; null until Init fills it.
	/// </summary>
	static Dictionary <ActionCode, InputAction> m_lut;

	public InputController () {
	}

	public static void Init () {
		// The "as" cast yields null if the asset is missing or of another type, and the field
		// access then throws.
		InputAction[] inputActions = (Resources.Load ("InputController/InputActionData") as InputActionData).inputActions;
		m_lut = new Dictionary<ActionCode, InputAction> ();
		for (int i = 0; i < inputActions.Length; i++) {
			InputAction a = inputActions [i];
			// Add throws on a duplicate action code, so each code may appear only once in the
			// asset.
			m_lut.Add (a.action, a);
		}
	}

	public static bool GetActionKey (ActionCode actionCode) {
		if (m_lut.ContainsKey (actionCode)) {
			InputAction a = m_lut [actionCode];
			// The code is passed on to the action itself.
			return a.GetActionKey (actionCode);
		}
		Debug.LogWarning ("ActionCode:" + actionCode.ToString () + " does not exist!");
		return false;
	}

	public static bool GetActionKeyDown (ActionCode actionCode) {
		if (m_lut.ContainsKey (actionCode)) {
			InputAction a = m_lut [actionCode];
			return a.GetActionKeyDown (actionCode);
		}
		Debug.LogWarning ("ActionCode:" + actionCode.ToString () + " does not exist!");
		return false;
	}

	public static bool GetActionKeyUp (ActionCode actionCode) {
		if (m_lut.ContainsKey (actionCode)) {
			InputAction a = m_lut [actionCode];
			return a.GetActionKeyUp (actionCode);
		}
		Debug.LogWarning ("ActionCode:" + actionCode.ToString () + " does not exist!");
		return false;
	}

	public static float GetActionAxis (ActionCode actionCode) {
		if (m_lut.ContainsKey (actionCode)) {
			InputAction a = m_lut [actionCode];
			return a.GetActionAxis (actionCode);
		}
		Debug.LogWarning ("ActionCode:" + actionCode.ToString () + " does not exist!");
		return 0;
	}

	public static bool GetActionAxisTriggered (ActionCode actionCode) {
		if (m_lut.ContainsKey (actionCode)) {
			InputAction a = m_lut [actionCode];
			// Unlike the other queries, this one passes no code to the action.
			return a.IsTriggeredByAxis ();
		}
		Debug.LogWarning ("ActionCode:" + actionCode.ToString () + " does not exist!");
		return false;
	}
}
