/*
 * Fades an audio source's volume by its distance from a camera every frame. Play supplies the fade
 * range, the source and the camera. Start falls back to this object's own AudioSource when none
 * was given, then starts the coroutine that loops without end.
 */
using UnityEngine;
using System.Collections;

public class EnviromentSound : MonoBehaviour
{
    float attenuationDistanceMin = 0;
    float attenuationDistanceMax = 0;
    Camera camera = null;
    float invDistance;
    AudioSource audioSource = null;

    public void Play(float _attenuationDistanceMin, float _attenuationDistanceMax, AudioSource _audioSource, Camera _camera)
    {
        camera = _camera;
        attenuationDistanceMin = _attenuationDistanceMin;
        attenuationDistanceMax = _attenuationDistanceMax;
        invDistance = 1.0f / attenuationDistanceMax;
        audioSource = _audioSource;
    }

    // Use this for initialization
    void Start()
    {
        if (null == audioSource)
        {
            audioSource = GetComponent<AudioSource>();
        }

        StartCoroutine(UpdateDistance());
    }

    private IEnumerator UpdateDistance()
    {
        float distanceFromCamera = 0.0f;

        while (true)
        {
            // Uses the given camera while it is set and not destroyed, and otherwise the main
            // camera; Unity's bool conversion treats a destroyed camera as false.
            distanceFromCamera = Vector3.Distance(camera ? camera.transform.position : Camera.main.GetComponent<Camera>().transform.position, transform.position);

            if (audioSource)
            {
                if (distanceFromCamera < attenuationDistanceMin)
                {
                    audioSource.volume = 1;
                }
                else
                {
                    // Past the minimum, volume falls linearly, scaled by 1/max and clamped at 0.
                    // With min 5 and max 20, a distance of 15 gives 1 - 10/20 = 0.5, and silence
                    // starts at 25.
                    audioSource.volume = (1 - Mathf.Min(1, (distanceFromCamera - attenuationDistanceMin) * invDistance));
                }
            }

            yield return null;
        }
    }
}
