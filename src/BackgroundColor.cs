/*
 * Paints a flat or gradient background by building a separate mesh object sized to the main
 * orthographic camera's view and writing its vertex colours. Awake creates that object once.
 * LateUpdate keeps it at this object's position plus offSetZ and matches its active state,
 * repaints it when a colour or useColorB has changed, and rebuilds the geometry when useColorB
 * flips. SetColor starts a one-second blend that Update advances, and FinishTransition snaps to
 * the targets. Flat mode uses a four-vertex quad, and gradient mode a 5x5 grid whose colours are
 * interpolated from four corner values.
 */
using UnityEngine;
using System;

public class BackgroundColor : MonoBehaviour {
  /// <summary>
  /// Set at the end of Awake; LateUpdate, OnEnable and OnDisable do nothing until then.
  /// </summary>
  private bool created = false;
  private GameObject obj;
  private Transform transf;
  private Mesh mesh;
  public Material material;

  /// <summary>
  /// Forces a repaint on every LateUpdate. This is the only way changes to gradientAngle,
  /// gradientSquarifyPow or the screen size reach the colours, because the change check ignores
  /// them.
  /// </summary>
  public bool forceUpdate = false;

  public bool useColorB = false;
  private bool lastUseColorB;
  public bool hsvLerp = false;

  [Range(-1, 1)]
  public float gradientAngle;
  private bool animatingColor = false;

  public float offSetZ = 0f;

  public Color color = Color.white;
  private Color lastColor = Color.white;
  private Color targetColor = Color.white;

  public Color colorB = Color.white;
  private Color lastColorB = Color.white;
  private Color targetColorB = Color.white;
  [Range(0, 1)]
  public float gradientSquarifyPow = 1f;

  private Color animInitColor = Color.white;
  private Color animInitColorB = Color.white;
  private float animStart = -1;

  /// <summary>
  /// Only targetColor changes; colorB blends from its current value towards whatever targetColorB
  /// already holds.
  /// </summary>
  public void SetColor(Color target, bool instant = false) {
    targetColor = target;
    animInitColor = color;
    animInitColorB = colorB;
    animatingColor = true;
    animStart = Time.time;
    if (instant) {
      FinishTransition();
    }
  }
  public void SetColor(Color targetA, Color targetB, bool instant = false) {
    targetColor = targetA;
    animInitColor = color;
    targetColorB = targetB;
    animInitColorB = colorB;
    animatingColor = true;
    animStart = Time.time;
    if (instant) {
      FinishTransition();
    }
  }
  public void FinishTransition() {
    color = targetColor;
    colorB = targetColorB;
    animatingColor = false;
    UpdateMesh();
  }

  void Update() {
    if (animatingColor) {
      float time = Time.time - animStart;
      // Elapsed seconds serve as the blend factor, so a transition lasts one second: 0.25 s after
      // SetColor the colours are a quarter of the way there.
      if (time >= 1) {
        FinishTransition();
      } else {
        color = Lerp(animInitColor, targetColor, time);
        colorB = Lerp(animInitColorB, targetColorB, time);
      }
    }
  }
  void LateUpdate() {
    if (created) {
      Vector3 pos = transform.position;
      pos.z += offSetZ;
      transf.position = pos;

      // The mesh object is a separate root object, so its active state has to be copied from this
      // one by hand.
      bool activeState = this.gameObject.activeSelf && this.gameObject.activeInHierarchy;
      if (obj.activeSelf != activeState) {
        obj.SetActive(activeState);
      }
      if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB || forceUpdate) {
        if (useColorB != lastUseColorB) {
          CreateMesh();
        }
        UpdateMesh();
      }
    }
  }
  public void UpdateMesh() {
    Color[] colors;

    if (!useColorB) {
      colors = new Color[] {
        color,
        color,
        color,
        color
      };
    } else {
      colors = new Color[25];
      // The first fGradientAngle only scales the aspect correction and is 1 for any angle of 0 or
      // more. For portrait 1080x1920 with pow 1 and angle 0, (1 - 0.5625) * 0.5 is about 0.219, so
      // corner 0 starts that far towards colorB and corner 3 stops at 0.781.
      float fGradientAngle = 1 - Mathf.Clamp(-gradientAngle, 0f, 1f);
      float screenSquarefy = ((1.0f - (float) Screen.width / Screen.height) * gradientSquarifyPow) * 0.5f * fGradientAngle;
      // This is the blend for the other two corners. On a square screen, angle 0 puts both at 0.5
      // for a diagonal from bottom-left to top-right; 1 gives color on the left and colorB on the
      // right; -1 gives color at the bottom and colorB at the top.
      fGradientAngle = gradientAngle * 0.5f + 0.5f;

      colors[0] = Lerp(color, colorB, screenSquarefy);
      colors[1] = Lerp(color, colorB, 1f - fGradientAngle + screenSquarefy);
      colors[2] = Lerp(color, colorB, fGradientAngle - screenSquarefy);
      colors[3] = Lerp(color, colorB, 1f - screenSquarefy);

      // Indices follow the vertex order in CreateMesh, and each colour from 4 on is the midpoint
      // of the two grid points its vertex sits between.
      colors[4] = Lerp(colors[0], colors[1], 0.5f);
      colors[5] = Lerp(colors[0], colors[2], 0.5f);
      colors[6] = Lerp(colors[0], colors[3], 0.5f);
      colors[7] = Lerp(colors[1], colors[3], 0.5f);
      colors[8] = Lerp(colors[2], colors[3], 0.5f);

      colors[9] = Lerp(colors[0], colors[4], 0.5f);
      colors[10] = Lerp(colors[0], colors[5], 0.5f);
      colors[11] = Lerp(colors[0], colors[6], 0.5f);
      colors[12] = Lerp(colors[4], colors[6], 0.5f);
      colors[13] = Lerp(colors[5], colors[6], 0.5f);
      colors[14] = Lerp(colors[1], colors[4], 0.5f);
      colors[15] = Lerp(colors[1], colors[6], 0.5f);
      colors[16] = Lerp(colors[1], colors[7], 0.5f);
      colors[17] = Lerp(colors[6], colors[7], 0.5f);
      colors[18] = Lerp(colors[5], colors[2], 0.5f);
      colors[19] = Lerp(colors[2], colors[6], 0.5f);
      colors[20] = Lerp(colors[6], colors[8], 0.5f);
      colors[21] = Lerp(colors[2], colors[8], 0.5f);
      colors[22] = Lerp(colors[6], colors[3], 0.5f);
      colors[23] = Lerp(colors[3], colors[7], 0.5f);
      colors[24] = Lerp(colors[8], colors[3], 0.5f);
    }

    // The array length must match the mesh's vertex count, 4 or 25. The last-written values
    // recorded next let LateUpdate and OnEnable spot later changes.
    mesh.colors = colors;
    lastColor = color;
    lastColorB = colorB;
    lastUseColorB = useColorB;
  }

  /// <summary>
  /// With hsvLerp, the hue takes the short way round: from 0.9 to 0.1 the end is shifted to 1.1, so
  /// halfway is 1.0, the same hue as 0. The result is opaque whatever the alpha of the inputs.
  /// </summary>
  private Color Lerp(Color a, Color b, float n) {
    if (!hsvLerp) {
      return Color.Lerp(a, b, n);
    }
    float aH, aS, aV;
    float bH, bS, bV;
    Color.RGBToHSV(a, out aH, out aS, out aV);
    Color.RGBToHSV(b, out bH, out bS, out bV);
    if (bH - aH > 0.5) {
      bH -= 1.0f;
    } else if (aH - bH > 0.5) {
      bH += 1.0f;
    }
    float c = Mathf.Lerp(aH, bH, n);
    while (c < 0) {
      c++;
    }
    while (c > 1) {
      c--;
    }
    return Color.HSVToRGB(c, Mathf.Lerp(aS, bS, n), Mathf.Lerp(aV, bV, n));
  }

  void OnEnable() {
    if (created) {
      Vector3 pos = transform.position;
      pos.z = 0f;
      transf.position = pos;
      bool activeState = this.gameObject.activeSelf && this.gameObject.activeInHierarchy;
      if (obj.activeSelf != activeState) {
        obj.SetActive(activeState);
      }
      if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB) {
        UpdateMesh();
      }
    }
  }
  void OnDisable() {
    if (created) {
      if (obj != null) {
        Vector3 pos = transform.position;
        pos.z = 0f;
        transf.position = pos;

        bool activeState = false;
        if (obj.activeSelf != activeState) {
          obj.SetActive(activeState);
        }
        if (color != lastColor || useColorB != lastUseColorB || colorB != lastColorB) {
          UpdateMesh();
        }
      }
    }
  }
  /// <summary>
  /// Copying the colours into the targets stops a later one-colour SetColor or FinishTransition
  /// from moving colorB towards the white default.
  /// </summary>
  void Awake() {
    if (!created) {
      obj = new GameObject("BackgroundColor");
      transf = obj.transform;
      Vector3 pos = transform.position;
      pos.z = 0f;
      transf.position = pos;
      mesh = new Mesh();
      obj.AddComponent<MeshFilter>();
      MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
      CreateMesh();
      renderer.material = material;
      renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
      renderer.receiveShadows = false;
      renderer.useLightProbes = false;
      renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
      targetColor = color;
      targetColorB = colorB;
      created = true;
    }
  }
  void CreateMesh() {
    MeshFilter mf = obj.GetComponent<MeshFilter>();

    mesh.Clear();

    float z = 0;
    float x = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
    float y = Camera.main.orthographicSize;

    Vector3[] vertices;
    Vector2[] uv;
    int[] triangles;
    if (!useColorB) {
      vertices = new Vector3[] {
        new Vector3(-x, -y, z),
        new Vector3(-x, y, z),
        new Vector3(x, -y, z),
        new Vector3(x, y, z)
      };

      triangles = new int[] { 0, 1, 2, 3, 2, 1 };

      // Centres a UV span of width/height across the texture: at 1080x1920 this gives 0.5 -
      // 0.28125, so u runs from about 0.22 to 0.78.
      float screenSquarefy = 0.5f - (float)Screen.width / 2 / Screen.height;
      uv = new Vector2[] {
        new Vector2(screenSquarefy, 0),
        new Vector2(screenSquarefy, 1),
        new Vector2(1 - screenSquarefy, 0),
        new Vector2(1 - screenSquarefy, 1)
      };
    } else {
      float xh = x * 0.5f;
      float yh = y * 0.5f;
      uv = new Vector2[25];
      // Vertices come in this order: the corners as in the quad, then the edge midpoints and
      // centre (4 to 8), then the quarter points (9 to 24). UpdateMesh's colour indices depend on
      // this order.
      vertices = new Vector3[] {
        new Vector3(-x, -y, z),
        new Vector3(-x, y, z),
        new Vector3(x, -y, z),
        new Vector3(x, y, z),

        new Vector3(-x, 0, z),
        new Vector3(0, -y, z),
        new Vector3(0, 0, z),
        new Vector3(0, y, z),
        new Vector3(x, 0, z),

        new Vector3(-x, -yh, z),
        new Vector3(-xh, -y, z),
        new Vector3(-xh, -yh, z),
        new Vector3(-xh, 0, z),
        new Vector3(0, -yh, z),

        new Vector3(-x, yh, z),
        new Vector3(-xh, yh, z),
        new Vector3(-xh, y, z),
        new Vector3(0, yh, z),

        new Vector3(xh, -y, z),
        new Vector3(xh, -yh, z),
        new Vector3(xh, 0, z),
        new Vector3(x, -yh, z),

        new Vector3(xh, yh, z),
        new Vector3(xh, y, z),
        new Vector3(x, yh, z)
      };

      // 32 triangles cover a 4x4 grid of cells: the first 16 fill one half of each cell and the
      // last 16 the other half.
      triangles = new int[] {
        0, 9, 10, 9, 4, 11, 10, 11, 5, 11, 12, 13,

        4, 14, 12, 14, 1, 15, 12, 15, 6, 15, 16, 17,
        5, 13, 18, 13, 6, 19, 18, 19, 2, 19, 20, 21,
        6, 17, 20, 17, 7, 22, 20, 22, 8, 22, 23, 24,

        11, 10, 9,
        12, 11, 4,
        13, 5, 11,
        6, 13, 12,
        15, 12, 14,
        16, 15, 1,
          17, 6, 15,
        7, 17, 16,
        19, 18, 13,
        20, 19, 6,
        21, 2, 19,
        8, 21, 20,
        22, 20, 17,
        23, 22, 7,
        24, 8, 22,
        3, 24, 23
      };
    }

    mesh.vertices = vertices;
    mesh.triangles = triangles;
    mesh.uv = uv;
    mesh.colors = new Color[vertices.Length];
    mesh.MarkDynamic();
    UpdateMesh();
    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
    mf.mesh = mesh;
  }
  void OnDestroy() {
    if (obj != null) {
      GameObject.Destroy(obj);
    }
    if (mesh != null) {
      GameObject.Destroy(mesh);
    }
  }
}
