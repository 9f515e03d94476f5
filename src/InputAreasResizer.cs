/*
 * Resizes each paired 2D capsule collider to the width and height of its RectTransform. It waits
 * one frame (yield return 0) before reading the rects.
 */
using UnityEngine;
using System.Collections;

public class InputAreasResizer : MonoBehaviour {
    [System.Serializable]
    public struct ColliderAreaPair {
        public CapsuleCollider2D collider;
        public RectTransform rect;
    }

    public ColliderAreaPair[] areas;

    IEnumerator Start() {
        yield return 0;
        foreach (ColliderAreaPair a in areas)
            a.collider.size = new Vector2(a.rect.rect.width, a.rect.rect.height);
    }	
}
