/*
 * Relays a GameObject's Unity physics messages to public Action fields, so code on another object
 * can react to collisions there without a script of its own. Each of the twelve handlers checks
 * its Action for null and, if it is set, invokes it with Unity's argument.
 */
using UnityEngine;

public class CollisionDispatcher : MonoBehaviour {
	
	/// <summary>
	/// 3D collision callbacks; these are public fields, so assigning with = replaces any earlier
	/// listener while += chains them.
	/// </summary>
	public System.Action<Collision> CollisionEnter;
	public System.Action<Collision> CollisionStay;
	public System.Action<Collision> CollisionExit;

	/// <summary>
	/// 2D counterparts; AirCrayonObject assigns CollisionEnter2D on a dispatcher it adds at
	/// runtime.
	/// </summary>
	public System.Action<Collision2D> CollisionEnter2D;
	public System.Action<Collision2D> CollisionStay2D;
	public System.Action<Collision2D> CollisionExit2D;

	/// <summary>
	/// Trigger callbacks receive the other Collider rather than a Collision, so no contact data is
	/// available.
	/// </summary>
	public System.Action<Collider> TriggerEnter;
	public System.Action<Collider> TriggerStay;
	public System.Action<Collider> TriggerExit;

	/// <summary>
	/// 2D trigger callbacks, which are passed the other Collider2D.
	/// </summary>
	public System.Action<Collider2D> TriggerEnter2D;
	public System.Action<Collider2D> TriggerStay2D;
	public System.Action<Collider2D> TriggerExit2D;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	#region 3D Collision Events

    void OnCollisionEnter(Collision collision) {
		if (CollisionEnter != null) { 
			CollisionEnter(collision);
		}
	}
	
    void OnCollisionStay(Collision collision) {   
		if (CollisionStay != null) { 
			CollisionStay(collision); 
		} 
	}

    void OnCollisionExit(Collision collision) {  
		if (CollisionExit != null) { 
			CollisionExit(collision); 
		}
	}

	#endregion

	#region 2D Collision Events

	void OnCollisionEnter2D(Collision2D collision) {
		if (CollisionEnter2D != null) { 
			CollisionEnter2D(collision);
		}
	}

	void OnCollisionStay2D(Collision2D collision) {
		if (CollisionStay2D != null) { 
			CollisionStay2D(collision); 
		}  
	}
	
	void OnCollisionExit2D(Collision2D collision) {
		if (CollisionExit2D != null) { 
			CollisionExit2D(collision); 
		}
	}

	#endregion

	#region 3D Trigger Events

    void OnTriggerEnter(Collider collider) {
		if (TriggerEnter != null) { 
			TriggerEnter(collider);
		} 
	} 

    void OnTriggerStay(Collider collider) {
		if (TriggerStay != null) { 
			TriggerStay(collider); 
		} 
	}

    void OnTriggerExit(Collider collider) {   
		if (TriggerExit != null) { 
			TriggerExit(collider); 
		}
	}

	#endregion

	#region 2D Trigger Events

	void OnTriggerEnter2D(Collider2D collider) {
		if (TriggerEnter2D != null) { 
			TriggerEnter2D(collider);
		} 
	} 
	
	void OnTriggerStay2D(Collider2D collider) {
		if (TriggerStay2D != null) { 
			TriggerStay2D(collider); 
		} 
	}
	
	void OnTriggerExit2D(Collider2D collider) {   
		if (TriggerExit2D != null) { 
			TriggerExit2D(collider); 
		}
	}

	#endregion
}
