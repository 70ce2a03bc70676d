/*
 * Moves an escorted object by setting its Rigidbody velocity each frame in one of three modes,
 * chosen by onRails and autopilot, and lets it coast to a stop while inactive. The two rail modes
 * pin X and Y to the start position and move only along Z. The off-rail mode chases the player's
 * position minus holdVector in the XZ plane and tilts to match. Activate and Deactivate switch
 * isActive from outside.
 */
using UnityEngine;
using Velrano;

public class EscorteeBehavior : MonoBehaviour, IActivatable {
    public Vector3 holdVector;
    public float maxSpeed = 1;
    public float speed = 1;
    public bool onRails = true;
    public bool autopilot = true;
    public float maxNoseAngle = 10;
    public float maxTiltAngle = 20;
    public float velocityDrag = 0.05f;
    
    private GameObject _playerRef;
    public Vector3 startPosition;
    public Vector3 currentVelocity;

    public bool isActive = true;

    // Use this for initialization
    public virtual void Start () {
        _playerRef = GameController.Instance.playerReference;
        startPosition = transform.position;
    }
	
	// Update is called once per frame
    public virtual void Update() {
        if(isActive) {
            if(onRails) {
                if(autopilot) {
                    AutopilotMove();
                } else {
                    RailsMove();
                }
            } else {
                MoveTowardsPlayer();
            }
        } else {
            // An inactive object loses velocityDrag of its velocity each frame, 5 percent by
            // default, so how fast it slows depends on frame rate.
            this.rigidbody.velocity = Vector3.Lerp(this.rigidbody.velocity, Vector3.zero, velocityDrag);
        }

        currentVelocity = rigidbody.velocity;
	}

    void AutopilotMove() {
        this.rigidbody.transform.position = new Vector3(startPosition.x, startPosition.y, transform.position.z);
        this.rigidbody.velocity = new Vector3(0, 0, maxSpeed);
    }

    void RailsMove() {
        if(_playerRef == null) return;
        // This is the gap along Z: with the player at 50, this object at 40 and holdVector.z at 5
        // it is 5, which is clamped to a maxSpeed of 1.
        float deltaZ = _playerRef.transform.position.z - transform.position.z - holdVector.z;
        this.rigidbody.transform.position = new Vector3(startPosition.x, startPosition.y, transform.position.z);
        this.rigidbody.velocity = new Vector3(0, 0, Mathf.Clamp(deltaZ, -maxSpeed, maxSpeed));
    }

    void MoveTowardsPlayer() {
        if(_playerRef == null) return;
        Vector3 delta = _playerRef.transform.position - transform.position - holdVector;

        // Y velocity is forced to zero, and each horizontal axis is clamped on its own.
        this.rigidbody.velocity = new Vector3(
            Mathf.Clamp(delta.x * speed, -maxSpeed, maxSpeed),
            0,
            Mathf.Clamp(delta.z * speed, -maxSpeed, maxSpeed)
        );


        // Perform rudimentary "tilt" effect to stylize the Escortee
        float zRot = -rigidbody.velocity.x;
        // Roll follows sideways speed and yaw takes a fifth of it: a velocity x of 4 gives a yaw
        // of 0.8 and a roll of -4 degrees before clamping.
        float yRot = rigidbody.velocity.x / 5;

        transform.eulerAngles = new Vector3(0, Mathf.Clamp(yRot, -maxNoseAngle, maxNoseAngle), Mathf.Clamp(zRot, -maxTiltAngle, maxTiltAngle));
    }
    
    public void Activate() {
        this.isActive = true;
    }

    public void Deactivate() {
        this.isActive = false;
    }
}
