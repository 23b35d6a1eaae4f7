using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows two ways to get the same looping move: the DOMove shortcut on cubeA and the generic
/// DOTween.To getter/setter on cubeB.
/// </summary>
public class Basics : MonoBehaviour {
    // cubeA : moved with DOMove()
    // cubeB : moved with DO.To()

    public Transform cubeA;
    public Transform cubeB;

    // SETUP
    void Start()
    {
        // First call DOTween.Init
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // CubeA animation: to destination at 1 unit per second
        // set Loops to (-1,) for inifinitely looping animation
        cubeA.DOMove(new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // CubeB animation: same as above but using DOTween.To instead of DOMove()
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);
        
    }

}
