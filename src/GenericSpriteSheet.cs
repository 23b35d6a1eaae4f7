using UnityEngine;

[ExecuteInEditMode]
public class GenericSpriteSheet : MonoBehaviour
{

	public SpriteAnim[] Animations;
	
	// Reference parameters
	[Header("Control this with an animation")]
	public float CurrentAnimation = 0;
	public float CurrentFrame=0;
	
	[System.Serializable] // Useful if we want to store it or something
	public class SpriteAnim
	{
		
		// Anim data
		
		public string Name;
		public Sprite[] AllFrames;
		
		// Parameters (should be exposed as public)

		[Tooltip("How to round the Current Frame value")] public RoundingMethod Rounding;

		public ClampMethod Clamping;
		
		public bool PlayInReverse;
	}
	
	
	// Simple enumeration here
	public enum RoundingMethod
	{
		Floor,
		Round,
		Ceil
	}
	public enum ClampMethod
	{
		Clamp,
		Loop,
		PingPong
	}

	SpriteRenderer SR; // The SR

	private int actualAnim, actualFrame;
	private bool rewinding;

// Here's the main magic
	private void Start()
	{
		SR = GetComponent<SpriteRenderer>();
	}

	private void LateUpdate()
	{
		if(!SR|| Animations == null) // ugly but practical
			return;
		if(Animations.Length==0) // Useless but Unity might warn otherwise
			return;

		// How to find the correct animation in the array
		actualAnim = Mathf.Clamp(Mathf.FloorToInt(CurrentAnimation),0,Animations.Length-1);

		
		if(Animations[ actualAnim ]==null) // Also should not happen
			return;
		if(Animations[ actualAnim ].AllFrames==null) // Neither should happen, but helps us debug
			return;

		if(Animations[ actualAnim ].AllFrames.Length==0) // Still useless but just in case
			return;
		
		
		// Do we round the value or not
		switch(Animations[ actualAnim ].Rounding)
		{
			case RoundingMethod.Ceil:
				actualFrame = Mathf.CeilToInt(CurrentFrame);
				break;
			case RoundingMethod.Floor:
				actualFrame = Mathf.FloorToInt(CurrentFrame);
				break;
			case RoundingMethod.Round:
				actualFrame = Mathf.RoundToInt(CurrentFrame);
				break;
		}
		
		// Here are various ways to clamp between 0 and the sprite length
		switch(Animations[ actualAnim ].Clamping)
		{
			case ClampMethod.Clamp:
				actualFrame = Mathf.Clamp(actualFrame,0,Animations[ actualAnim ].AllFrames.Length-1);
				break;
			
			case ClampMethod.Loop:
				// Integer division truncates toward zero, so negatives stay negative here; with a
				// length of 4, -5 becomes -1 and then 3.
				actualFrame-= Animations[ actualAnim ].AllFrames.Length * (actualFrame / Animations[ actualAnim ].AllFrames.Length);// Using the % might work, but is easier to debug this way
				
				if(actualFrame<0)
					actualFrame+= Animations[ actualAnim ].AllFrames.Length; // For negative values
				
				break;
			
			case ClampMethod.PingPong:
				// Odd cycles play backwards; with a length of 4, frame 5 is in cycle 1, so it
				// becomes 4-1-1 = 2.
				rewinding = (Mathf.FloorToInt((float)actualFrame / Animations[ actualAnim ].AllFrames.Length)%2) != 0;
				
				actualFrame-= Animations[ actualAnim ].AllFrames.Length * (actualFrame / Animations[ actualAnim ].AllFrames.Length);
				
				if(actualFrame<0)
					actualFrame+= Animations[ actualAnim ].AllFrames.Length; // For negative values

				if(rewinding)
					actualFrame = Animations[ actualAnim ].AllFrames.Length-1 - actualFrame;

				break;
		}

		// Reverse the animation?
		if(Animations[ actualAnim ].PlayInReverse)
			actualFrame = Animations[ actualAnim ].AllFrames.Length-1 - actualFrame;
		
		SR.sprite = Animations[ actualAnim ].AllFrames[ actualFrame ]; // Actual setting
	}
}
