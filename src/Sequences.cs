/*
 * Runs a DOTween sequence on target that loops four times yoyo-style.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour {

    // target : animated using a DOTween Sequence object

    public Transform target;

    // SETUP
    void Start(){
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0,135,0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));
        // Duration() is 2 here, so the relative 4-unit X move spans both steps from time 0.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(4,LoopType.Yoyo);
    }

}
