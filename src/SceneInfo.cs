using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds lifeTime as set data; the class has no logic of its own.
/// </summary>
public class SceneInfo : MonoBehaviour
{

    public float lifeTime;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }


}
