/*
 * Base for timed camera effects, whose lifetime is an absolute expiration time. The time property
 * reads the seconds remaining and, when set, counts from now: setting 2 at Time.time 10 expires at
 * 12, and isExpired turns true after that. Apply runs Init once before any subclass work.
 */
using UnityEngine;

public abstract class CameraEffect {
	
	private float _expirationDate;
	private bool _initialized;
	
	protected CameraEffect () {
		
	}
	
	public float expirationDate {
		get {
			return _expirationDate;
		}
		set { _expirationDate = value; }
	}
	
	public float time {
		get { return expirationDate - Time.time; }
		set { _expirationDate = Time.time + value; }
	}
	
	public bool initialized {
		get {
			return _initialized;
		}
		
		private set { _initialized = value; }
	}
	
	public bool isExpired {
		get { return time < 0f; }
	}
	
	public virtual void Apply (CameraController camera) {
		
		if(!initialized) {
			Init(camera);
		}
		
	}
	
	protected virtual void Init (CameraController camera) {
		initialized = true;
	}
	
	public virtual void Done (CameraController camera) {
		
	}
}
