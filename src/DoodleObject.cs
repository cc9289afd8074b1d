/*
 * Represents one clickable board item that holds its category, falls toward a target slot and
 * links to the items above and below it in its column. When an item is cleared,
 * setNeighborsToNewStatus joins its neighbours, onTalkToRef passes each slot upward so every item
 * above moves down one place, and the top item asks the controller to spawn a replacement. The
 * remaining methods use NightTween to animate the hint shake and the good and bad click feedback.
 */
using UnityEngine;

public class DoodleObject : MonoBehaviour
{
    public GameObject explosionRef;
    public GameObject explosionBigRef;

    public AssetCategory _myCategory;
    public DoodleGame _myController;
    public SpriteRenderer sptRenderer;

    /// <summary>
    /// Handle of the running shake or bad-click tween; destroying it stops that tween and its
    /// OnFinish chain.
    /// </summary>
    GameObject tweenObj;

    public NightTween.EaseType ease;
    public float tweenHintTime = 1.0f;

    Vector3 _initialScale;
    Vector3 _initialEuler;

    public DoodleObject topRef;
    public DoodleObject downRef;

    public Vector3 target;
    /// <summary>
    /// The slot this object was last assigned; onTalkToRef passes it to the item above.
    /// </summary>
    Vector3 _lastTarget;
    /// <summary>
    /// Starts at 4 units per second, speeds up while moving and drops back to at most 4 on arrival.
    /// </summary>
    float _velocity = 4.0f;
    public float Velocity { get { return _velocity; } }

    public int indexColumn;


    public void onInitObj()
    {
        name = _myCategory.localized_name[0];
        sptRenderer.sprite = _myCategory.img;

        // The sprite's starting scale and rotation, around which the shake tweens grow and tilt
        // it.
        _initialScale = sptRenderer.transform.localScale;
        _initialEuler = sptRenderer.transform.eulerAngles;

        _lastTarget = target;

    }

    void Update()
    {
        OnMoveToTarget();
    }

    void OnMoveToTarget()
    {
        if (transform.position == target)
            return;

        Vector3 dir = target - transform.position;
        float currVel = _velocity * Time.deltaTime;
        // Each frame the speed grows by the size of Physics.gravity.y times the frame time, so
        // long drops accelerate.
        _velocity += Mathf.Abs(Physics.gravity.y * Time.deltaTime);

        // The step is clamped to the remaining distance so it never overshoots; on the final step
        // the velocity is capped back at 4.
        if (dir.magnitude > currVel)
        {
            dir = dir.normalized * currVel;
        }
        else
        {
            if (_velocity > 4.0f)
                _velocity = 4.0f;
        }

        transform.position += dir;
    }

    public void onTalkToRef(DoodleObject obj, bool willBeDestroyed = true)
    {
        // Example: a column A, B, C with B clicked. A and C are already linked; B passes its slot
        // to C; C has no topRef, so a new item spawns above C and takes C's old slot, while C
        // keeps B's slot as _lastTarget.
        if (topRef == null)
        {
            DoodleObject newObj = _myController.OnAddNewObj(this);
            topRef = newObj;
            newObj.target = _lastTarget;
            newObj.downRef = this;
            newObj._lastTarget = newObj.target;

            // Only the first call, for the clicked item, relinks its lower neighbour to the new
            // item; relayed calls pass false.
            if (willBeDestroyed)
            {
                downRef.topRef = newObj;
                newObj.downRef = downRef;
            }
        }
        else
        {
            topRef.target = _lastTarget;
            topRef.onTalkToRef(this, false);
        }

        // After passing its old slot upward, the object keeps its current target as the slot to
        // pass on next time.
        _lastTarget = target;
    }

    public void setNeighborsToNewStatus()
    {
        if (downRef != null && topRef != null)
        {
            topRef.downRef = downRef;
            downRef.topRef = topRef;
        }
    }

    public void onShake()
    {
        // The scale grows by 0.1 only at the start of a shake series; the repeats called from
        // OnFinish skip this step.
        if (tweenObj == null)
        {
            NightTweenParams parm1 = new NightTweenParams();
            parm1.Property(NTPropType.transformLocalScale, new Vector3(_initialScale.x + 0.1f, _initialScale.y + 0.1f, _initialScale.z + 0.1f));
            parm1.Ease(NightTween.EaseType.CubicEaseInOut);
            NightTween.Create(sptRenderer.gameObject, 0.5f, parm1);
        }

        NightTweenParams parm = new NightTweenParams();
        parm.Ease(NightTween.EaseType.CubicEaseInOut);

        Vector3 newEuler;
        // eulerAngles wraps into 0..360, so with an initial z of 0 a target of -5 reads back as
        // 355, which is above 25, and the next pass tilts to +5; the sprite swings between -5 and
        // +5.
        if (sptRenderer.transform.eulerAngles.z > _initialEuler.z + 25)
        {
            newEuler = new Vector3(0, 0, _initialEuler.z + 5);
        }
        else
        {
            newEuler = new Vector3(0, 0, _initialEuler.z - 5);
        }

        parm.Property(NTPropType.transformEulerAngles, newEuler);
        // Each finished tilt starts the next one, so the shake loops until onStopShake destroys
        // tweenObj.
        parm.OnFinish(onShake);
        tweenObj = NightTween.Create(sptRenderer.gameObject, tweenHintTime, parm);
    }

    public void onStopShake()
    {
        Destroy(tweenObj);
        tweenObj = null;
        if (sptRenderer.gameObject != null)
        {
            NightTweenParams parm = new NightTweenParams();
            parm.Ease(NightTween.EaseType.CubicEaseInOut);
            parm.Property(NTPropType.transformEulerAngles, Vector3.zero);
            parm.Property(NTPropType.transformLocalScale, _initialScale);
            NightTween.Create(sptRenderer.gameObject, tweenHintTime, parm);
        }
    }

    public void AnimateGoodClickFeedback()
    {
        // Detached so the shrink animation can finish after this object is destroyed below.
        sptRenderer.transform.SetParent(null);

        GameObject explosionPrefab = null;
        // Multiplayer games use the larger explosion.
        if (_myController._myType == GameType.Multiplayer)
            explosionPrefab = explosionBigRef;
        else
            explosionPrefab = explosionRef;
        
        if(explosionPrefab != null)
        {
            GameObject tmpAnim = GameObject.Instantiate(explosionPrefab);
            tmpAnim.transform.position = sptRenderer.transform.position;

            NightTween.Create(tmpAnim, 1, NightTweenParams.New.
                Property(NTPropType.transformLocalScale, Vector3.one).
                OnFinish(()=>{Destroy(tmpAnim);})
            );
        } 

        NightTween.Create(sptRenderer.gameObject, 0.3f, NightTweenParams.New.
        Property(NTPropType.transformLocalScale, Vector3.zero).
        Ease(NightTween.EaseType.SineEaseIn).
        OnFinish(()=>{Destroy(sptRenderer.gameObject);})
        );

        Destroy(gameObject);
    }

    public void AnimateBadClickFeedback()
    {
        if(tweenObj != null)
        {
            Destroy(tweenObj);
        }

        // Picks a random side for the first nudge.
        int dir = Random.value < 0.5f ? -1 : 1;

        tweenObj = NightTween.Create(sptRenderer.gameObject, 0.05f, NightTweenParams.New.
            Property(NTPropType.transformLocalPosition, Vector3.right * -0.3f * dir).
            Ease(NightTween.EaseType.SineEaseOut)
            .OnFinish(()=>{AnimateBadClickFeedback(0.1f, 0.3f * dir, 5, 5);})
        );

        // Flashes red, then fades back to white over 0.5 s.
        sptRenderer.color = Color.red;
        NightTween.Create(sptRenderer.gameObject, 0.5f, NightTweenParams.New.
            Property(NTPropType.spriteRendererColor, Color.white)
        );
    }

    

    public void AnimateBadClickFeedback(float time, float distance, int iteration, int totalIterations)
    {
        if(tweenObj != null)
        {
            Destroy(tweenObj);
        }

        if(iteration < 0)
            return;

        
        // The swing shrinks linearly while its sign flips each step: after the first nudge it goes
        // 0.3, -0.24, 0.18, -0.12, 0.06, 0 in 0.1 s tweens, then stops at iteration -1.
        float interpolate = distance * ((float)iteration / totalIterations);
        
        tweenObj = NightTween.Create(sptRenderer.gameObject, time, NightTweenParams.New.
            Property(NTPropType.transformLocalPosition, Vector3.right * interpolate).
            Ease(NightTween.EaseType.SineEaseInOut)
            .OnFinish(()=>{AnimateBadClickFeedback(time, -distance, iteration -1, totalIterations);})
        );
    }
}
