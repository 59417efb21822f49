using UnityEngine;

/// <summary>
/// One head-tracking sample: milliseconds since the log started and the root's and head's rotations.
/// </summary>
public class Sample {
	public int ms;
	public Quaternion root;
	public Quaternion head;

	public Sample(int ms, Transform root, Transform head) {
		this.ms = ms;
		this.root = root.rotation;
		this.head = head.rotation;
	}
}
