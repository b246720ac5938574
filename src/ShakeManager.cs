/*
 * Shakes a set of transforms around their starting positions for a set time. Start records each
 * position once, Shake starts a run, Update applies a shared random offset each frame, and Reset
 * puts everything back when the time is up.
 */
using UnityEngine;

public class ShakeManager : MonoBehaviour {

    public Transform[] rectTransforms;
    public float shakeDuration;
    public float shakeStrength;
    bool shakeRunning = false;
    float shakeTimeElapsed = 0.0f;

    Vector3[] originalPositions;

    void Start () {
        originalPositions = new Vector3[rectTransforms.Length];
        for (int i = 0; i < rectTransforms.Length; i++) {
            var rt = rectTransforms[i];
            Vector3 originalPosition = Vector3.zero;
            // UI elements use anchoredPosition and other transforms use localPosition, both when
            // recording and when moving.
            if(rt is RectTransform) {
                originalPosition = ((RectTransform)rectTransforms[i]).anchoredPosition;
            } else {
                originalPosition = rectTransforms[i].localPosition;
            }
            originalPositions[i] = originalPosition;
        }
    }

    void Update () {
        // No movement while time is frozen (timeScale 0), and elapsed time does not advance then.
        if (shakeTimeElapsed < shakeDuration && Time.timeScale > 0.0f) {
            // Rounded to whole units: a strength of 3 gives offsets from -3 to 3.
            float xOffset = Mathf.Round(UnityEngine.Random.Range(-shakeStrength, shakeStrength));
            float yOffset = Mathf.Round(UnityEngine.Random.Range(-shakeStrength, shakeStrength));
            for (int i = 0; i < rectTransforms.Length; i++) {
                var rt = rectTransforms[i];
                Vector3 pos = originalPositions[i];
                
                // The same offset moves every transform, so they shake together; the base
                // coordinates are cut to integers.
                Vector2 newPos = new Vector2 ((int)pos.x + xOffset, (int)pos.y + yOffset);

                if(rt is RectTransform) {
                    ((RectTransform)rt).anchoredPosition = newPos;
                }
                else {
                    // Keeps the original z.
                    rt.localPosition = new Vector3(newPos.x, newPos.y, pos.z);
                }
            }
            
            shakeTimeElapsed += Time.deltaTime;
        } else if (shakeRunning) {
            Reset();
        }
    }

    public void Reset () {
        shakeRunning = false;
        for (int i = 0; i < rectTransforms.Length; i++) {
            var rt = rectTransforms[i];
            if (rt is RectTransform) {
                ((RectTransform)rt).anchoredPosition = originalPositions[i];
            } else {
                rt.localPosition = originalPositions[i];
            }
        }
    }
    /// <summary>
    /// Ignored while a shake is running, so a new call neither restarts nor lengthens it.
    /// </summary>
    public void Shake (float duration = 1, float strength = 3) {
        if (shakeRunning) {
            return;
        }
        shakeDuration = duration;
        shakeStrength = strength;
        shakeRunning = true;
        shakeTimeElapsed = 0.0f;
    }
}
