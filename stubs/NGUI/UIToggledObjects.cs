// Stand-in for NGUI's UIToggledObjects: while the toggle on the same object is on, the activate
// objects show and the deactivate ones hide; off, the reverse.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		GetComponent<UIToggle>().onChange.Add(new EventDelegate(this, "Toggle"));
	}

	public void Toggle()
	{
		bool on = UIToggle.current.value;
		foreach (GameObject go in activate) if (go != null) go.SetActive(on);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(!on);
	}
}
