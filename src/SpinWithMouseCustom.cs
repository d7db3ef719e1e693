/*
 * Spins an object about its local Y axis while the user drags it horizontally. Three seconds after
 * the last drag, it turns the target back to zero rotation by a fixed step each frame.
 */
using UnityEngine;

/// <summary>
/// Rotate an object based on the user's drag motion.
/// </summary>

public class SpinWithMouseCustom : MonoBehaviour
{
    public Transform target;

    public float speed = 1f;

    Transform mTrans;

    /// <summary>
    /// draged starts the spring-back timer. isBacking blocks drags while the target is turning
    /// back. backForward picks the direction of that turn.
    /// </summary>
    bool draged = false;
    float lastDragTime;
    bool isBacking;
    bool backForward;

    /// <summary>
    /// The wait is in seconds. The back speed is in degrees per frame.
    /// </summary>
    const float Wait_TIME = 3f;
    const float Back_speed = 7f;

    void Start()
    {
        mTrans = transform;
    }

    void OnDrag(Vector2 delta)
    {
        if (isBacking == false)
        {
            draged = true;
            lastDragTime = Time.time;
            // Clears the click notification so releasing after a drag does not also count as a
            // click.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

            if (target != null)
            {
                target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
            }
            else
            {
                mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
            }
        }
    }

    void Update()
    {
        if (target != null)
        {
            if (isBacking)
            {
                // The rotation snaps to zero once it is within one step. Example: starting at 90,
                // the target turns -7 per frame until it is under 7, then snaps to 0.
                if (Mathf.Abs(target.localRotation.eulerAngles.y) < Back_speed)
                {
                    isBacking = false;
                    //回正
                    target.localRotation = Quaternion.Euler(Vector3.zero);

                }
                else
                {
                    float speed = backForward ? Back_speed : -Back_speed;
                    target.Rotate(new Vector3(0, speed, 0));
                }
            }

            if (draged && Time.time > lastDragTime + Wait_TIME)
            {
                draged = false;
                isBacking = true;

                // Below 180 the target turns back through decreasing angles; otherwise it turns
                // forward through 360. Example: 300 goes to 307, 314, up to 363, which reads as 3
                // and snaps to zero.
                if (target.localRotation.eulerAngles.y < 180)
                {
                    backForward = false;
                }
                else
                {
                    backForward = true;
                }
            }
        }
    }


}
