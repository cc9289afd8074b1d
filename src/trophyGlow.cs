/*
 * Spins the object about z at rotSpeed degrees per second and pulses its x and y scale between
 * about 0.8 and 1 at scaleSpeed per second, shrinking first.
 */
using UnityEngine;

public class trophyGlow : MonoBehaviour {
  private bool isGrowing = false;
  public float rotSpeed = 1f;
  public float scaleSpeed = 1f;

  // Use this for initialization
  void Start() {
  }

  // Update is called once per frame
  void Update() {
    // rotate transform
    transform.eulerAngles = new Vector3(0f, 0f, transform.eulerAngles.z + (Time.deltaTime * rotSpeed));

    if (isGrowing == true) {
      // aumente scala
      float scale = Time.deltaTime * scaleSpeed;
      transform.localScale = new Vector3(transform.localScale.x + scale, transform.localScale.y + scale, 1);
      // The direction flips only after the limit is crossed, so the scale can overshoot 1 or 0.8
      // by up to one frame's step; z scale stays at 1.
      if (transform.localScale.x >= 1) {
        isGrowing = false;
      }
    } else {
      // diminua scala
      float scale = Time.deltaTime * scaleSpeed;
      transform.localScale = new Vector3(transform.localScale.x - scale, transform.localScale.y - scale, 1);
      if (transform.localScale.x <= 0.8f) {
        isGrowing = true;
      }
    }
  }

}
