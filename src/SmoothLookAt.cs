/*
 * Holds look-at settings and caches its Transform in Awake. Start and Update contain no logic, so
 * nothing turns or fades yet.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At CS")]
public class SmoothLookAt : MonoBehaviour {
	
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;
	public float minDistance = 10.0f;
	public string property = string.Empty;
	
	private float alpha = 1.0f;
	private Color color;
	private Transform _myTransform;
	
	public SmoothLookAt() {
	}
	
	void Awake() {
		_myTransform = transform;
	}
	
	void Start() {
	}
	
	void Update(){
		
}
}
