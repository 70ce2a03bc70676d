/*
 * Every 0.3 seconds, fires all guns among this object's children if the target is within dropRange
 * on the horizontal plane; the target defaults to the GameController's player reference.
 */
using UnityEngine;
using Velrano;

[AddComponentMenu("Enemies/Bomber")]
public class BomberBehavior : MonoBehaviour {

    private float _counter = 0;
    private float _checkInterval = 0.3f;

    public float dropRange = 40;

    public BaseGun[] _guns;

    public GameObject target;

	// Use this for initialization
	void Start () {
        if(target == null) {
            target = GameController.Instance.playerReference;
        }
        _guns = gameObject.GetComponentsInChildren<BaseGun>();
	}
	
	// Update is called once per frame
	void Update () {
        _counter += Time.deltaTime;
        if(_counter >= _checkInterval) {
            // Resetting to zero rather than subtracting the interval discards the overshoot, so
            // checks land slightly later than every 0.3 seconds.
            _counter = 0;
            DropIt();
        }
	}

    void DropIt() {

        // Only X and Z are compared, so a height difference never keeps the target out of range.
        Vector2 gunLocation = new Vector2(transform.position.x, transform.position.z);
        Vector2 targetLocation = new Vector2(target.transform.position.x, target.transform.position.z);

        if((targetLocation - gunLocation).magnitude <= dropRange) {
            foreach(BaseGun g in _guns) {
                g.Fire();
            }
        }
    }


    public void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        Helper.GizmoCircle(transform.position, dropRange, 0f, 360f, 50);
    }

}
