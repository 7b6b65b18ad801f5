/*
 * Each frame eases this object toward a point 30 units right of and above the target, clamped to
 * the Bounds rectangle, with z forced to 0.
 */
using UnityEngine;

public class ChaseManager : MonoBehaviour
{
	public GameObject target;
	public float followStrength;

	[SerializeField]
	public Bounds bounds;

	[System.Serializable]
	public class Bounds
	{
		public float xMin = -1500;
		public float xMax = 1500;
		public float yMin = -800;
		public float yMax = 800;
	}

	public void SetTarget(GameObject obj)
	{
		target = obj;
	}

	void Update()
	{
		if (target != null)
		{
			var t = target.gameObject.transform.position;
			t.x += 30;
			t.y += 30;

			t.x = Mathf.Clamp(t.x, bounds.xMin, bounds.xMax);
			t.y = Mathf.Clamp(t.y, bounds.yMin, bounds.yMax);
			t.z = 0;

			// followStrength is the per-frame Lerp fraction: 0 never moves and 1 snaps. For
			// example, 0.1 covers a tenth of the remaining gap each frame, so the speed depends on
			// frame rate.
			transform.position = Vector3.Lerp(transform.position, t, followStrength);
		}
	}
}
