/*
 * Reports whether this object lies within 1.2 times the given distance of father.
 */
using UnityEngine;

public class Children_StackRotate : MonoBehaviour
{
    public Transform father;

    public bool CheckIfCorrect(float distance)
    {
        return Vector3.Distance(transform.position, father.position)< distance * 1.2;
    }
}
