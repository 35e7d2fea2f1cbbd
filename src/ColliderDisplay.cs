using UnityEngine;

/// <summary>
/// Debug aid that shows a SphereCollider with a primitive sphere of matching size.
/// </summary>
public class ColliderDisplay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SphereCollider sphere = this.GetComponent<SphereCollider>();

		if (sphere != null)
		{
			// We show the SphereCollider using a primitive at 0,0,0 relative to the transform
			GameObject primitive = GameObject.CreatePrimitive(PrimitiveType.Sphere);

			if (primitive != null)
			{
				primitive.transform.parent = this.transform;
				primitive.transform.position = this.transform.position;
				// The primitive's unit diameter is one, so scale is twice the radius; parent scale
				// and the collider's center offset are not accounted for.
				primitive.transform.localScale = new Vector3(sphere.radius * 2f, sphere.radius * 2f, sphere.radius * 2f);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
