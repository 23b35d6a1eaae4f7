/*
 * Drives the underwater backdrop. Start lays out background tiles, decor sprites and depth markers
 * down to GameManager's MaxDepth. Each Update pins the backdrop to the camera once the camera
 * descends past the backdrop's start point, then blends the backdrop colour between two adjacent
 * colour bands by camera height. The bands are DaytimeColor entries whose CurrentColor changes
 * when GameManager raises ChangedDaytime. colorIndex is shared by ComputeColor and
 * GetColorForDepth, and both step it one band at a time. Bubbles come from a repeating Dalmevan
 * timer created in Start and re-armed after each spawn.
 */
using UnityEngine;

public class SeaBackgroundController : MonoBehaviour
{
    [SerializeField]
    private bool useBackgrounds = false;
    public enum BGMethod
    {
        ProceduralColor,
        GivenSprite
    }

    /// <summary>
    /// Colour bands from shallow to deep; ComputeColor blends colorArray[colorIndex] with the next
    /// entry, so at least two entries are needed.
    /// </summary>
    public DaytimeColor[] colorArray;
    [SerializeField]
    private Sprite[] backgroundSprites = new Sprite[0];
    [SerializeField]
    private Sprite[] backgroundDetailsSprites = new Sprite[0];
    [SerializeField]
    private float backgroundSize = 40f;
    [SerializeField]
    private float backgroundDetailSize = 40f;
    [SerializeField]
    private Vector2 backgroundDetailOffset = new Vector2(10f, 20f);
    [SerializeField]
    private Vector2Int minMaxBackgroundDetails = new Vector2Int(1, 2);
    [SerializeField]
    private BGMethod backgroundMethod = BGMethod.GivenSprite;
    [SerializeField]
    private SpriteRenderer backgroundSpritePrefab;
    [SerializeField]
    private bool useBackgroundDetails = false;
    [SerializeField]
    private SpriteRenderer backgroundDetailsPrefab;

    [SerializeField]
    private GameObject bubblesPrefab;
    [SerializeField]
    private Vector2 bubblesSpawnTime;

    [SerializeField]
    private GameObject depthIndicatorPrefab;
    [SerializeField]
    private int depthMeasurements;
    [SerializeField]
    private int depthSubMeasurements;

    /// <summary>
    /// World position captured in Initialize; Update returns the backdrop here when the camera
    /// climbs back above its y.
    /// </summary>
    private Vector3 defaultPosition;
    private Transform transform;
    private Transform cameraTransform;
    private SpriteRenderer spriteRenderer;

    private int minDepth;
    private int interval;
    private int depthIndicatorInterval;
    /// <summary>
    /// Current colour band, kept between 0 and colorArray.Length - 2 by the stepping in
    /// ComputeColor and GetColorForDepth.
    /// </summary>
    private int colorIndex;
    
    Dalmevan.Timer bubblesTimer;

    /// <summary>
    /// Assumes GameManager.Instance already exists. OnDisable removes the handlers, so a disabled
    /// backdrop stops recolouring and spawning bubbles until it is enabled again.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.ChangedDaytime += ChangeDayTimeColors;

        // On the first enable Start has not run yet, so the timer is null and Start adds the
        // handler itself; later enables re-attach what OnDisable removed and restart the
        // countdown.
        if (bubblesTimer != null)
        {
            bubblesTimer.Elapsed += SpawnBubbles;
            bubblesTimer.Restart();
        }
    }

    private void OnDisable()
    {
        GameManager.Instance.ChangedDaytime -= ChangeDayTimeColors;

        if (bubblesTimer != null)
        {
            bubblesTimer.Elapsed -= SpawnBubbles;
        }
    }

    protected void Awake()
    {
        GetComponents();
        Initialize();
    }

    private void GetComponents()
    {
        transform = this.GetComponent<Transform>();
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    private void Initialize()
    {
        defaultPosition = transform.position;
        cameraTransform = Dalmevan.mUtility.MainCamera.transform;
    }

    protected void Start()
    {
        minDepth = GameManager.Instance.MinDepth;
        // Integer division: if Interval returns 300 for the two depths and there are 4 bands, each
        // band spans 75 units.
        interval = Dalmevan.mUtility.Interval(minDepth, GameManager.Instance.MaxDepth) / colorArray.Length;
        // The step between markers is depthMeasurements / depthSubMeasurements, with the sub count
        // floored at 1; e.g. 300 / (50 / 5) gives 30 markers.
        depthIndicatorInterval = Mathf.CeilToInt(Dalmevan.mUtility.Interval(minDepth, GameManager.Instance.MaxDepth) / ((float)depthMeasurements / Mathf.Max(depthSubMeasurements, 1)));

        if (useBackgrounds)
        {
            SpriteRenderer backgroundRenderer = null;
        
            for (int i = 0; i < backgroundSprites.Length; i++)
            {
                // Tile i sits at -(size * (i + 1)), so with size 40 the tiles go -40, -80 and so
                // on; each deeper tile gets a higher sortingOrder.
                backgroundRenderer = Instantiate(backgroundSpritePrefab, Vector3.up * -(backgroundSize + backgroundSize * i), Quaternion.identity);
                backgroundRenderer.sortingOrder = i + 1;
                if (backgroundMethod == BGMethod.ProceduralColor)
                {
                    // GetColorForDepth moves colorIndex by at most one band per call, so tiles are
                    // coloured by walking downward from the current band.
                    backgroundRenderer.color = GetColorForDepth(-(backgroundSize + backgroundSize * i));
                    if (i % 2 == 0)
                        backgroundRenderer.flipX = true;
                }
                else
                {
                    backgroundRenderer.sprite = backgroundSprites[i];
                }
            }

            // Height of the last tile placed above (0 when the sprite list is empty); the loop
            // below continues from it.
            float backgroundCurrentHeight = -(backgroundSize + backgroundSize * (backgroundSprites.Length - 1));
            int bgsIndex = backgroundSprites.Length;

            // The check runs before stepping down, so one tile goes past MaxDepth: with size 40,
            // two sprites and MaxDepth -200, tiles are added at -120, -160, -200 and -240.
            while (backgroundCurrentHeight >= GameManager.Instance.MaxDepth)
            {
                bgsIndex++;
                backgroundCurrentHeight -= backgroundSize;

                backgroundRenderer = Instantiate(backgroundSpritePrefab, Vector3.up * backgroundCurrentHeight, Quaternion.identity);
                backgroundRenderer.sortingOrder = bgsIndex;

                if (backgroundMethod == BGMethod.ProceduralColor)
                {
                    backgroundRenderer.color = GetColorForDepth(backgroundCurrentHeight);
                    // bgsIndex - 1 matches i in the first loop, so flipping keeps alternating
                    // across both loops.
                    if ((bgsIndex - 1) % 2 == 0)
                        backgroundRenderer.flipX = true;
                }
                else
                {
                    // Every extra tile repeats the last given sprite.
                    backgroundRenderer.sprite = backgroundSprites[backgroundSprites.Length - 1];
                }
            }
        }

        if (useBackgroundDetails)
        {
            //Decor spawn
            Vector2 offsetSpawn = Vector2.zero;
            int spriteCount = 0;
            // Rows run from 1 to ceil(|MaxDepth| / detailSize) - 1, each at -detailSize * row plus
            // a random offset; with MaxDepth -200 and size 40 the rows sit at -40 to -160.
            for (int i = 1; i < Mathf.CeilToInt(Mathf.Abs(GameManager.Instance.MaxDepth) / backgroundDetailSize); i++)
            {
                // The int overload excludes its upper bound, hence the + 1 that makes the maximum
                // count reachable.
                spriteCount = Random.Range(minMaxBackgroundDetails.x, minMaxBackgroundDetails.y + 1);
                for (int j = 0; j < spriteCount; j++)
                {
                    offsetSpawn = new Vector2(Random.Range(-backgroundDetailOffset.x, backgroundDetailOffset.x), Random.Range(-backgroundDetailOffset.y, backgroundDetailOffset.y));
                    SpriteRenderer detailRenderer = Instantiate(backgroundDetailsPrefab, -Vector3.up * backgroundDetailSize * i + Vector3.up * offsetSpawn.y + Vector3.right * offsetSpawn.x, Quaternion.identity);
                    detailRenderer.sprite = backgroundDetailsSprites[Random.Range(0, backgroundDetailsSprites.Length)];
                }
            }
        }

        if (depthIndicatorPrefab)
        {
            for (int i = 0; i < depthIndicatorInterval; i++)
            {
                // The first marker is at -depthMeasurements and the rest follow every
                // depthMeasurements / sub units, e.g. -50, -60, -70 with 50 and 5.
                SpawnDepthIndicator(-(depthMeasurements + ((float)depthMeasurements / Mathf.Max(depthSubMeasurements, 1)) * i));
            }
        }

        if (bubblesPrefab)
        {
            bubblesTimer = Dalmevan.TimerManager.NewTimer(Random.Range(bubblesSpawnTime.x, bubblesSpawnTime.y), true, false);
            bubblesTimer.Elapsed += SpawnBubbles;
        }
    }

    private void SpawnDepthIndicator(float depth)
    {
        GameObject depthIndicatorInstance = Instantiate(depthIndicatorPrefab, new Vector3(GameManager.Instance.CameraExtentX, depth, 0f), Quaternion.identity);
        TMPro.TextMeshPro depthText = depthIndicatorInstance.GetComponentInChildren<TMPro.TextMeshPro>();

        // Whole multiples get a label such as -100m; markers in between are shown at half size
        // with no text.
        if (depth % depthMeasurements == 0f)
        {
            depthText.text = depth.ToString() + "m";
        } else
        {
            depthIndicatorInstance.transform.localScale *= 0.5f;
            depthText.text = "";
        }
    }

    protected void Update()
    {
        // Once the camera goes below the start height, the backdrop becomes a camera child at
        // local x and y zero, keeping only a z gap from Interval, so it follows the view; when the
        // camera climbs back above, it is detached and returned to defaultPosition.
        if (transform.parent == null)
        {
            if (cameraTransform.position.y < defaultPosition.y)
            {
                transform.SetParent(cameraTransform);
                transform.localPosition = Vector3.forward * Dalmevan.mUtility.Interval(defaultPosition.z, cameraTransform.position.z);
            }
        }
        else
        {
            if (cameraTransform.position.y > defaultPosition.y)
            {
                transform.SetParent(null);
                transform.position = defaultPosition;
            }
        }

        ComputeColor();
    }

    private void ComputeColor()
    {
        float currentPosition = cameraTransform.position.y;
        float upperBound = (minDepth) - interval * colorIndex;
        float lowerBound = (minDepth) - interval * (colorIndex + 1);

        // t is where the camera lies within the current band; with minDepth 0, interval 75 and
        // colorIndex 1, the band runs from -75 to -150.
        float t = Dalmevan.mUtility.ConvertRange(currentPosition, upperBound, lowerBound, 0f, 1f);

        // A t outside 0..1 moves the index one band and shifts t by 1; a larger jump settles over
        // later frames, and Color.Lerp clamps t in the meantime.
        if (t < 0f)
        {
            if (colorIndex > 0)
            {
                colorIndex--;
                t += 1f;
            }
        }
        else if (t > 1f)
        {
            // Capped at Length - 2 so that colorIndex + 1 below stays in range.
            if (colorIndex < colorArray.Length - 2)
            {
                colorIndex++;
                t -= 1f;
            }
        }

        Color startingColor = colorArray[colorIndex].CurrentColor;
        Color endingColor = colorArray[colorIndex + 1].CurrentColor;
        spriteRenderer.color = Color.Lerp(startingColor, endingColor, t);
    }
    
    /// <summary>
    /// Uses the same band stepping as ComputeColor but returns the band's own colour without
    /// blending, and leaves colorIndex changed for the next caller.
    /// </summary>
    private Color GetColorForDepth(float depth)
    {
        float upperBound = (minDepth) - interval * colorIndex;
        float lowerBound = (minDepth) - interval * (colorIndex + 1);

        float t = Dalmevan.mUtility.ConvertRange(depth, upperBound, lowerBound, 0f, 1f);

        if (t < 0f)
        {
            if (colorIndex > 0)
            {
                colorIndex--;
                t += 1f;
            }
        }
        else if (t > 1f)
        {
            if (colorIndex < colorArray.Length - 2)
            {
                colorIndex++;
                t -= 1f;
            }
        }

        return colorArray[colorIndex].CurrentColor;
    }

    private void SpawnBubbles()
    {
        if (!bubblesPrefab)
            return;

        // Bubbles appear only while the backdrop follows the camera, spread across the camera
        // width and its vertical view around the backdrop.
        if (transform.parent != null)
        {
            float spawnPositionX = Random.Range(-GameManager.Instance.CameraExtentX, GameManager.Instance.CameraExtentX);
            float spawnPositionY = Random.Range(transform.position.y - Camera.main.orthographicSize, transform.position.y + Camera.main.orthographicSize);
            Instantiate(bubblesPrefab, new Vector3(spawnPositionX, spawnPositionY, 0), Quaternion.identity);
        }

        // Each spawn draws a new random delay from bubblesSpawnTime and restarts the timer, so the
        // spacing varies.
        bubblesTimer.Interval = Random.Range(bubblesSpawnTime.x, bubblesSpawnTime.y);
        bubblesTimer.Restart();
    }

    private void ChangeDayTimeColors()
    {
        // Each band re-reads its colour for the new time of day; ComputeColor picks up the change
        // on the next frame.
        for (int i = 0; i < colorArray.Length; i++)
        {
            colorArray[i].ChangeColor();
        }
    }
}

[System.Serializable]
public class DaytimeColor
{
    public Color[] DayColors;
    /// <summary>
    /// Set by ForceColor; while true, daytime changes leave CurrentColor alone.
    /// </summary>
    private bool forcedColor = false;

    public Color CurrentColor { get; private set; }

    public void ChangeColor()
    {
        if (forcedColor == true)
            return;
        
        // The daytime index is clamped to the array, e.g. daytime 5 with three colours uses entry
        // 2.
        CurrentColor = DayColors[Mathf.Clamp(GameManager.Instance.CurrentDayTime, 0, DayColors.Length - 1)];
    }

    public void ForceColor(Color c)
    {
        CurrentColor = c;
        forcedColor = true;
    }

    public void ResetColor()
    {
        forcedColor = false;
        // Clearing the flag first lets ChangeColor apply the current daytime colour at once.
        ChangeColor();
    }
}
