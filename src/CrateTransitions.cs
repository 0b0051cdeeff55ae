/*
 * Drops the object into place from above the camera view each time it is enabled, with a small
 * bounce, after resetting its child Animator. Awake works out the drop height and records the
 * resting position. OnEnable builds four keyframes from these and starts the Vector3Transition,
 * whose callback writes each value to the transform. When the transition finishes, the Animator is
 * enabled.
 */
using UnityEngine;

public class CrateTransitions : MonoBehaviour {
	
	private Vector3Transition m_Trans;
	private Vector3 m_TransPosition;
	private float aboveFinalLocation;
	private Animator m_anim;

	void Awake() {
		float height = Camera.main.orthographicSize * 1.3f;
		BoxCollider2D collider = this.gameObject.GetComponentInChildren<BoxCollider2D>();
		float halfHeight = collider.bounds.size.y / 2f;
		float scale = height / halfHeight * 0.55f;
		
		// Example: orthographicSize 5 and a collider 2 units tall give height 6.5, halfHeight 1
		// and scale 3.575, so the drop starts 10.075 above rest, dips 1.0075 below at time 1.2,
		// rises 0.403 above at 1.3 and settles at 1.35.
		aboveFinalLocation = height + halfHeight * scale;
		
		m_Trans = this.gameObject.AddComponent<Vector3Transition>();
		m_TransPosition = this.gameObject.transform.position;

		m_anim = gameObject.GetComponentInChildren<Animator>();
	}
	
	void OnEnable() {
		if(m_anim != null){
			Debug.Log("RESET");
			m_anim.enabled = true;
			m_anim.SetTrigger("reset");
		}
		m_Trans.keyframes = new Transition<Vector3>.Keyframe<Vector3>[4];
		m_Trans.keyframes[0] = new Transition<Vector3>.Keyframe<Vector3>(m_TransPosition + new Vector3(0, aboveFinalLocation, 0), 1.0f);
		
		m_Trans.keyframes[1] = new Transition<Vector3>.Keyframe<Vector3>(m_TransPosition - new Vector3(0, aboveFinalLocation * 0.1f, 0), 1.2f);
		
		m_Trans.keyframes[2] = new Transition<Vector3>.Keyframe<Vector3>(m_TransPosition + new Vector3(0, aboveFinalLocation * 0.04f, 0), 1.3f);

		m_Trans.keyframes[3] = new Transition<Vector3>.Keyframe<Vector3>(m_TransPosition, 1.35f);
		
		m_Trans.DoStartTransition((Vector3 value) =>
		{
			this.gameObject.transform.position = value;
		});
		
		m_Trans.OnTransitionFinished += enableCrateAnimation;
	}
	
	void enableCrateAnimation(){
		if(m_anim != null){
			m_anim.enabled = true;
		}
	}
}
