/*
 * Wobbles an object's local rotation through random stops around its starting angles. Start builds
 * numberOfStops Euler targets, each the start angle plus a random amount within ±offset per axis.
 * Update slerps toward the current stop by Time.deltaTime each frame, moves on once near enough,
 * and goes back to the first stop when loop is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimateRotationOffset : MonoBehaviour {

    public Vector3 offset;
    public Vector3 speed;
    public List<Vector3> rotations;
    private int currentTarget;
    public bool loop = true;
    public int numberOfStops = 10;

    private void Start () {
	    rotations = new List<Vector3>();
        for (int i = 0; i < numberOfStops; i++) {
            Vector3 newRotation = new Vector3(transform.localRotation.eulerAngles.x + Random.Range(-offset.x, offset.x), transform.localRotation.eulerAngles.y + Random.Range(-offset.y, offset.y), transform.localRotation.eulerAngles.z + Random.Range(-offset.z, offset.z));
            rotations.Add(newRotation);
        }
	}
	
	private void Update () {
        if (currentTarget >= rotations.Count -1 && loop) {
            currentTarget = 0;
        } else {
            var difference = Quaternion.Angle(transform.localRotation, Quaternion.Euler(rotations[currentTarget]));
            // Scaling by 1/100 and testing below 0.5 counts a stop as reached once it is under 50
            // degrees away; for example, 40 degrees gives 0.4 and advances.
            if (Mathf.Abs(difference * (1f/100f)) < 0.5f && currentTarget < rotations.Count - 1) {
                currentTarget++;
            }
        }
        // Turning the short way toward the stop copes with stops whose angles fall below zero.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(rotations[currentTarget]), Time.deltaTime);
	}
}
