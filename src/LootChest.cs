/*
 * A catchable chest. Hook pins it to the player with a hinge joint and pops a score label.
 * MoveToBoat flies it along a curve onto the boat, and StartExpansion plays its opening animation.
 * Replaced then takes the next item from its box and hands it to GameManager before destroying the
 * chest. NextItem fills content lazily from LootBoxManager, sorts it, and walks it with a cursor.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LootChest : MonoBehaviour
{
    [SerializeField] public LootBox Box;
    [SerializeField] public ScoreIncrementEffect ScoreIncrementPrefab;
    public SpriteRenderer Bottom;
    public SpriteRenderer Top;
    public GameObject ShinyEffect;
    public GameObject pivotPoint;

    /// <summary>
    /// Puts present refs before missing ones, refs with an item before those without, and new items
    /// before old. Anything else compares equal, and since List.Sort is unstable, ties may come out
    /// in any order.
    /// </summary>
    private class LootComparer : IComparer<LootItemRef>
    {
        public int Compare(LootItemRef a, LootItemRef b)
        {
            if (!a && !b)
            {
                return 0;
            }
            if (a && !b)
            {
                return -1;
            }
            if (!a && b)
            {
                return 1;
            }
            if (!a.Item && !b.Item)
            {
                return 0;
            }
            if (a.Item && !b.Item)
            {
                return -1;
            }
            if (!a.Item && b.Item)
            {
                return 1;
            }
            if (a.New && b.New)
            {
                return 0;
            }
            if (!a.New && !b.New)
            {
                return 0;
            }
            if (a.New && !b.New)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Starts as an empty list, so the first read fills it through the Count == 0 branch. An empty
    /// box result means every read fetches again.
    /// </summary>
    private List<LootItemRef> content = new List<LootItemRef>();
    private int currentItem;

    public LootItemRef NextItem
    {
        get
        {
            if (!Box)
            {
                return null;
            }
            if (content == null)
            {
                content = new List<LootItemRef>();
                content.AddRange(LootBoxManager.Instance.GetLootBoxContent(Box));
                content.Sort(new LootComparer());
            }
            else if (content.Count == 0)
            {
                content.AddRange(LootBoxManager.Instance.GetLootBoxContent(Box));
                content.Sort(new LootComparer());
            }
            // Once the cursor passes the end, every read returns null. A refill happens only while
            // the list is empty.
            if (currentItem >= content.Count)
            {
                return null;
            }
            currentItem++;
            // Post-increment then index back one, so three items return indices 0, 1 and 2, then
            // null.
            return content[currentItem - 1];
        }
    }
    
    private Rigidbody2D RB;
    private Animator anim;
    private HingeJoint2D joint;
    private Collider2D myCollider;
    
    void Start()
    {
        anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        joint = GetComponent<HingeJoint2D>();
        myCollider = GetComponent<Collider2D>();
    }
    
    public void Hook(Vector3 playerPosition, Rigidbody2D playerRigidbodyValue)
    {
        SpawnScore();
        
        if (anim)
        {
            ShinyEffect.SetActive(false);
            anim.enabled = false;
        }
        
        // Pushes the chest far behind other sprites while it hangs. Bottom sits one below Top so
        // the lid draws over it.
        Top.sortingOrder = -1000;
        Bottom.sortingOrder = Top.sortingOrder - 1;
        transform.position = playerPosition;
        // Gravity lets it dangle from the joint connected to the player's body.
        RB.gravityScale = 1f;
        joint.connectedBody = playerRigidbodyValue;
        joint.enabled = true;
    }

    public void MoveToBoat(Transform boatPos, Transform highPos)
    {
        RB.simulated = false;
        joint.enabled = false;
        myCollider.enabled = false;

        Bottom.sortingLayerName = "Player";
        Top.sortingLayerName = "Player";

        Bottom.sortingOrder = -2;
        Top.sortingOrder = -1;

        anim.enabled = false;
        
        transform.rotation = Quaternion.identity;
        
        // The path arcs through a point one unit above highPos before reaching the boat. Parenting
        // on completion makes the chest ride with the boat.
        Vector3 middlePos = new Vector3(highPos.position.x, highPos.position.y + 1, highPos.position.z);
        transform.DOPath(new Vector3[]{middlePos, boatPos.position}, 1.8f, PathType.CatmullRom, PathMode.Sidescroller2D).SetEase(Ease.OutBack).OnComplete(()=>transform.SetParent(boatPos));
        // Spins the first child two full turns in 0.6 seconds; FastBeyond360 keeps it from taking
        // the short way round.
        transform.GetChild(0).DOLocalRotate( new Vector3(0,0,720), 0.6f, RotateMode.FastBeyond360);
    }
    
    public void SpawnScore()
    {
        RectTransform incomeDisplayTransform = Instantiate(ScoreIncrementPrefab).GetComponent<RectTransform>();
        incomeDisplayTransform.anchoredPosition = transform.position;
        incomeDisplayTransform.GetComponent<ScoreIncrementEffect>().RarityEffects(5);
        incomeDisplayTransform.GetComponent<TMPro.TextMeshPro>().text= "Mystery\nChest!";
    }

    public void StartExpansion()
    {
        // Detaches from the boat before the "Expend" trigger so the opening plays in place.
        transform.parent = null;
        Top.sortingOrder = 500;
        Bottom.sortingOrder = Top.sortingOrder - 1;
        anim.enabled = true;
        anim.SetTrigger("Expend");
    }

    public void Replaced()
    {
        pivotPoint.SetActive(false);
        try
        {
            LootItemRef i = this.NextItem;
            // The item is null when the content is empty or used up, or Box is unset; then
            // nothing is handed over.
            if (i != null)
            {
                GameManager.Instance.OnLootChestEvent(i);
            }
        }
        catch (ArgumentOutOfRangeException e)
        {
            Console.WriteLine(e);
            // The exception is logged and then rethrown, so the chest is not destroyed in that
            // case.
            throw;
        }
        
        Destroy(this.gameObject);
    }
}
