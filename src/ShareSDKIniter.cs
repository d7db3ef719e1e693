/*
 * MonoBehaviour with empty Start and Update methods, so attaching it has no effect.
 */
using UnityEngine;
using CYMEZO;

public class ShareSDKIniter : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
