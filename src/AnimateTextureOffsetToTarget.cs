/*
 * Scrolls a material's texture as a target moves, using the target's x and z world position scaled
 * by speed as the offset. Start falls back to the object tagged Player when no target is set and
 * records the target's starting position, which Update adds to its current position.
 */
using UnityEngine;

[AddComponentMenu("Animation/Animate Texture Offset to Target")]
public class AnimateTextureOffsetToTarget : MonoBehaviour {

    public GameObject target;
    public GameObject animatedMaterial;
    public Vector2 speed = Vector2.zero;
    private Vector3 initialTargetLocation;

	// Use this for initialization
	private void Start () {
        if (target == null) {
            target = GameObject.FindWithTag("Player");
        }
        initialTargetLocation = target.transform.position;
	}
	
	// Update is called once per frame
	private void Update ()
    {
        var targetLocation = target.transform.position + initialTargetLocation;
        animatedMaterial.GetComponentInChildren<Renderer>().material.mainTextureOffset = new Vector2(targetLocation.x*speed.x, targetLocation.z*speed.y);
	}
}
