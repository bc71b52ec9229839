/*
 * Keeps this object at a target transform plus PosOffeset and matches its rotation on each physics
 * step, easing there unless NotSmooth is set. With no target set, it looks one up by FollowObjStr
 * under the root, but only while the object has a parent.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform FollowObj;
    public string FollowObjStr;
    public Vector3 PosOffeset;

    public float Speed;
    public bool NotSmooth;

	void Start()
    {
	
	}


	void FixedUpdate ()
    {
        if (FollowObj == null)
        {
            if (FollowObjStr != null && transform.parent != null)
            {
                FollowObj = Standard.ins.FindChildByName(transform.root, FollowObjStr);
            }
        }
        else {
            if (NotSmooth == false)
            {
                // Speed 5 with a 0.01 s fixed step moves 5% of the remaining gap per step.
                transform.position = Vector3.Lerp(transform.position, FollowObj.position + PosOffeset, Speed * Time.deltaTime);
                transform.rotation = Quaternion.Lerp(transform.rotation, FollowObj.rotation, Speed * Time.deltaTime);
            }
            else
            {
                transform.position = FollowObj.position + PosOffeset;
                transform.rotation = FollowObj.rotation;
            }
        }

	}
}
