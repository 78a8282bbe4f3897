/*
 * Runs a rotation puzzle in which each father gets a click handler at start. A click rotates that
 * father together with every piece close enough to it. After each rotation, the door opens through
 * ShowAndHide once every piece reports correct, and later rotations are ignored.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class StackRotateDoor : MonoBehaviour
{

    public List<Transform> gos, fathers;
    public float rotateAngle;
    public Transform disA, disB;
    private float _maxDistance;
    public List<GameObject> openTars, closeTars;
    public string sceneName;
    public List<string> path_Close, path_Open;
    private bool _finish;


    public bool drawC;


    public bool doFade, doScale;

    private void Start ()
    {
        // The distance between the two markers sets the radius at which pieces are held around a
        // father.
        _maxDistance = Vector3.Distance(disA.position, disB.position);
        for (int i = 0; i < fathers.Count; i++)
        {
            fathers[i].gameObject.AddComponent<ClickToRotate_Stack>().SetDoor(this);
        }
    }

    public void FathersRotateChildren(Transform father)
    {
        if(_finish)
        {
            return;
        }

        // Raycasts stay off until the rotation completes, so the same father can't be clicked
        // mid-turn.
        father.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;

        // Pieces within 1.2 times the radius are adopted and snapped onto the radius along their
        // current direction. For example, with radius 100, a piece 110 away is caught because it
        // is under 120, and it is pulled to exactly 100.
        for(int i = 0; i < gos.Count; i ++)
        {
            if(Vector3.Distance(father.position, gos[i].position) < _maxDistance * 1.2f)
            {
                gos[i].SetParent(father);
                gos[i].position = father.position - ((father.position - gos[i].position).normalized * _maxDistance);
            }
        }
        
        father.DORotate(new Vector3(0f, 0f, father.rotation.eulerAngles.z + rotateAngle), 0.15f).OnComplete(() =>
        {
            father.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
            TryToOpenDoor();
        });
    }


    void TryToOpenDoor()
    {
        if(CheckIfCanOpen())
        {
            ShowAndHide.ShowHide(sceneName, path_Close, path_Open, openTars, closeTars, doFade, doScale);
            _finish = true;
            Debug.Log("Open");
        }
    }

    private bool CheckIfCanOpen()
    {
        for (var i = 0; i < gos.Count; i++)
        {
            if (gos[i].GetComponent<Children_StackRotate>().CheckIfCorrect(_maxDistance) == false)
            {
                return false;
            }
        }
        return true;
    }
}
