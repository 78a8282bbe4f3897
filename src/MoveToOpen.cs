using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Each clicked piece moves to the next free place and adds its order; with every place filled
/// the sequence is tested against correctOrder, and a wrong one sends the pieces back.
/// </summary>
public class MoveToOpen : MonoBehaviour
{
    public List<GameObject> pieces = new List<GameObject>();
    /// <summary>
    /// The order string of each piece, same index as pieces.
    /// </summary>
    public List<string> orders = new List<string>();
    public List<Transform> places = new List<Transform>();
    public string correctOrder;

    public List<string> step_Need = new List<string>();
    public string step_Add;
    public string sceneName;
    public List<string> closePaths = new List<string>();
    public List<string> openPaths = new List<string>();
    public List<GameObject> openTars = new List<GameObject>();
    public List<GameObject> closeTars = new List<GameObject>();
    public bool doFade;
    public bool doScale;
    string _nowOrder = string.Empty;
    List<Transform> _moved = new List<Transform>();
    List<Vector3> _startPositions = new List<Vector3>();
    bool _finish;

    private void Start()
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            ClickToMove.AddClickToMove(pieces[i], this, orders[i]);
            _startPositions.Add(pieces[i].transform.localPosition);
        }
    }

    public void ClickATarget(Transform piece)
    {
        // Placed pieces stay put, and clicks wait while a wrong sequence is going back.
        if (_finish || _moved.Contains(piece) || _moved.Count >= places.Count) return;
        _moved.Add(piece);
        _nowOrder += piece.GetComponent<ClickToMove>().order;
        Tweener move = piece.DOMove(places[_moved.Count - 1].position, 0.2f);
        if (_moved.Count < places.Count) return;
        if (_nowOrder == correctOrder && Steps.CheckStep(step_Need))
        {
            _finish = true;
            if (!string.IsNullOrEmpty(step_Add))
            {
                Steps.AddStep(step_Add);
            }
            ShowAndHide.ShowHide(sceneName, closePaths, openPaths, openTars, closeTars, doFade, doScale);
            SoundsManager.PlaySound_OpenDoor();
            return;
        }
        // The pieces go back once the last one has arrived.
        move.OnComplete(() =>
        {
            foreach (var item in _moved)
            {
                item.DOMove(item.parent.TransformPoint(_startPositions[pieces.IndexOf(item.gameObject)]), 0.2f);
            }
            _moved.Clear();
            _nowOrder = string.Empty;
        });
    }
}
