/*
 * Drives a material-based reveal over a full-canvas image. progress moves towards targetProgress
 * at animationSpeed per second. Each frame the material receives softness, the canvas width, a
 * centre offset taken from the position transform and a radius shaped by the curve. Animate sets
 * the direction and SetTarget the centre, and the image hides once both values reach 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BatTransition : MonoBehaviour {
  public UnityEvent menuToPack = new UnityEvent();
  public UnityEvent packToMenu = new UnityEvent();
  public RectTransform canvas;
  public Image colorImage;
  public Material batMaterial;

  public RectTransform position;

  public float softness;
  public AnimationCurve curve = new AnimationCurve();
  public float progress = 0;
  public float targetProgress = 0;
  public Color[] possibleColors = new Color[0];
  public float animationSpeed = 1f;
  private bool show;

  public void Animate(bool state) {
    targetProgress = (state ? 1 : 0);
  }

  public void SetTarget(Transform transf) {
    if (transf != null) {
      position.position = transf.position;
    } else {
      position.anchoredPosition = Vector2.zero;
    }
  }

  void Awake() {
    progress = targetProgress;
    UpdateState();
  }
  void LateUpdate() {
    // Stops once progress lands on the target; Clamp01 makes that exact for 0 and 1, the values
    // Animate sets.
    if (targetProgress == progress)
      return;

    UpdateState();
  }

  private void UpdateState() {
    if (targetProgress > progress) {
      progress += Time.deltaTime * animationSpeed;
    } else if (targetProgress < progress) {
      progress -= Time.deltaTime * animationSpeed;
    }

    progress = Mathf.Clamp01(progress);

    show = (targetProgress > 0 || progress > 0);
    if (!show) {
      if (colorImage.gameObject.activeSelf) {
        colorImage.gameObject.SetActive(false);
      }
    } else {
      if (!colorImage.gameObject.activeSelf) {
        colorImage.gameObject.SetActive(true);
      }

      float size = canvas.sizeDelta.x;
      batMaterial.SetFloat("_Softness", softness);
      batMaterial.SetFloat("_ResRef", size);

      // Measured in half-widths of the canvas and negated: a centre 270 px to the right on a 1080
      // px canvas gives -0.5.
      Vector2 offset = new Vector2(-position.anchoredPosition.x / (size * 0.5f), -position.anchoredPosition.y / (size * 0.5f));
      batMaterial.SetFloat("_OffsetX", offset.x);
      batMaterial.SetFloat("_OffsetY", offset.y);

      offset = new Vector2(Mathf.Abs(position.anchoredPosition.x), Mathf.Abs(position.anchoredPosition.y));
      Vector2 size2 = canvas.sizeDelta * 0.5f;
      size2 += offset;
      size2 /= (size * 0.5f);
      // The radius reaches the canvas corner farthest from the centre, scaled by the curve at (1 -
      // progress)(1 + softness).
      batMaterial.SetFloat("_Progress", curve.Evaluate((1 - progress) * (1f + softness)) * Mathf.Sqrt(size2.x * size2.x + size2.y * size2.y));
    }
  }
}
