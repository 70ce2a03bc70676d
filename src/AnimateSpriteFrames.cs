using UnityEngine;

[AddComponentMenu("Animation/Animate Sprite Frames")]
public class AnimateSpriteFrames : MonoBehaviour {

	// Animation Properites
	public int frames = 0;
	public float framesPerSecond = 0.0f;
	public string meshRendererNamed;
	
	// _frames = Array of Vector2s that will hold texture offsets for frame placement
	private Vector2[] _frames;
	private int 	_frame;
	private MeshRenderer mr;
	
	// frameTick = Counter to determine when to switch to the next animation frame
	private float frameTick = 0.0f;
	
	// Use this for initialization
	private void Start () {
		// If several children share the name, the last one found wins; none found leaves mr null
		// and Start throws.
		MeshRenderer[] r = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer x in r) {
			if (x.gameObject.name == meshRendererNamed) {
				mr = x;
			}
		}
		// Initialize _frames with a size to hold the number of specified frames
		_frames = new Vector2[frames];
		
		// Default framesPerSecond to 30 fps when it is not set
		if (framesPerSecond == 0.0f) framesPerSecond = 30.0f;
		
		// Due to the scale of the map splitting a .png into frames, cache the actual size of one frame for easier reference
		// The sheet is a square grid with the square root of frames, rounded up, cells a side.
		int side = Mathf.CeilToInt(Mathf.Sqrt(frames));
		mr.material.mainTextureScale = new Vector2(1.0f / side, 1.0f / side);
		int currentFrameIndex = 0;
		for (int x = 0; x < side; x++) {
			for (int y = 0; y < side; y++) {
				float size = 1.0f/side;
				Vector2 offset = new Vector2(x*size, y*size);
				// The grid holds side^2 cells, which can exceed frames, so extra cells are
				// dropped.
				if (_frames.Length > currentFrameIndex) {
					_frames[currentFrameIndex] = offset;
				}
				currentFrameIndex++;
			}
		}
	}
	
	// FixedUpdate is called once per physics step
	private void FixedUpdate () {
		// Increment our frame tick until it is greater than the FPS cap
		frameTick += Time.deltaTime;
		// At 30 fps a frame advances once 1/30 s has accumulated.
		if (frameTick < (1.0f / framesPerSecond)) {
			return;
		}
		
		// Reset the tick indicator
		frameTick = 0.0f;
		
		// Increment our frame and check for rollback
		_frame += 1;
		if (_frame > _frames.Length-1) {
			_frame = 0;
		}
		
		// Assign the new outlook
		mr.material.mainTextureOffset = _frames[_frame];
	}
}
