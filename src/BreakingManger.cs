/*
 * MonoBehaviour with two private float fields and empty Start, Update and trigger callbacks.
 */
using UnityEngine;
public class BreakingManger : MonoBehaviour
{
    private float maxBreakTorque;
    private float minCarSpeed;
    void Start()
    {

    }
    void Update()
    {

    }
    void OnTriggerStay(Collider collide)
    {

    }

}
