/*
 * On each collision the ball leaves a one-second shadow mark at the contact point and clears both
 * controllers' hitted flags. Unless the shot is flagged out, the mark is clamped to the court. The
 * ball's horizontal speed is then damped.
 */
using UnityEngine;

public class BallOnCollisionEnter : MonoBehaviour {
	public GameObject Shade;

	void OnCollisionEnter(Collision collision) {
		Vector3 shadowPosition = collision.contacts[0].point;
		if (!SceneController.OUT) {
			// Keeps the mark within x -3.57..3.64. During a serve, z is also limited to the
			// service box on the side where the ball landed: at most 6.13 for positive z, at least
			// -6.13 otherwise.
			shadowPosition.x = Mathf.Clamp (shadowPosition.x, -3.57f, 3.64f);
			if (SceneController.isServe == true) {
				if (shadowPosition.z > 0f)
					shadowPosition.z = Mathf.Clamp (shadowPosition.z, -30f, 6.13f);
				else
					shadowPosition.z = Mathf.Clamp (shadowPosition.z, -6.13f, 100f);
			}
		}
		shadowPosition.y = 0.01f;
		GameObject aShade = Instantiate(Shade, shadowPosition, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal));
		SceneController.hitted = false;
		SceneControllerOnlineFinal.hitted = false;
		Destroy(aShade, 1f);

		Vector3 velocity = GetComponent<Rigidbody>().velocity;
		// For example, a velocity of (4,-2,8) becomes (3,-2,6). When the ball is more than 3 units
		// from the net, y is replaced by the offline yCollision, or by the online one if the
		// offline value is near zero.
		velocity.x *= 0.75f;
		velocity.z *= 0.75f;
		if (Mathf.Abs (velocity.x) > 0.00001f) {
			if (Mathf.Abs (transform.position.z) > 3f) {
				if (Mathf.Abs (SceneController.yCollision) < 0.1f) {
					velocity.y = SceneControllerOnlineFinal.yCollision;
				} else {
					velocity.y = SceneController.yCollision;
				}

				GetComponent<Rigidbody> ().velocity = velocity;
			}
		}
		GetComponent<Rigidbody> ().velocity = velocity;
	}
}
