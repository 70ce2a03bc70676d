/*
 * Manages a chain of rigidbody objects (pods) towed behind the parent ship. Once anything is
 * attached, pods[0] is this train object itself, and links[i-1] pulls pods[i] (tail) behind
 * pods[i-1] (head). On the player's ship, a click seen through the ClickState key path picks a
 * nearby object, and AddToTrain range-checks it before InsertIntoTrain builds its link. Holds, pod
 * menus, breaking links and destroyed objects cut a pod and everything behind it through
 * RemoveFromTrain. Menu buttons start coroutines that change a link's length, rotate a pod, or
 * move a pod one slot by detaching and reinserting it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrano;
using KNKVC;

public class TrainBehavior : MonoBehaviour, KNKVOObserver
{
	private InputController IC;
	public List<GameObject> pods;
	public List<TrainLink> links;
	/// <summary>
	/// linkLength sets every link after the first, and Reset restores it on all links;
	/// baseLinkLength is used only for the link made when pods is empty.
	/// </summary>
	public float linkLength = 5.0f;
	public float baseLinkLength = 5.0f;
	/// <summary>
	/// The elasticities and the values below are copied into each new TrainLink; each axis's
	/// elasticity is the lerp factor toward the anchor.
	/// </summary>
	public float xElasticity = 0.1f;
	public float yElasticity = 0.1f;
	public float zElasticity = 0.1f;
	public float forceFactor = 100.0f;
	public float hitchRating = 50.0f;
	/// <summary>
	/// A link breaks when head-to-tail distance divided by its length exceeds this value.
	/// </summary>
	public float tensileStrength = 10f;
	public LineRenderer lineRenderer;
	/// <summary>
	/// When true, attaching an object first cuts it from every other Train-tagged train.
	/// </summary>
	public bool canCut = false;
	public bool isPlayers;
	public GameObject shipRef;
	public float podRemoveTime = 0.5f;
	public Dictionary<GameObject, PodMenu> menus = new Dictionary<GameObject, PodMenu>();
	public LinkType linkType = LinkType.Original;
	public TrainSFX sfx;
	/// <summary>
	/// Set by BumpMovement for the whole move so that BumpPod refuses a second bump meanwhile.
	/// </summary>
	public bool isBumping = false;
	public enum LinkType {
		Original, Velocity
	}
	/// <summary>
	/// Limits used by AddToTrain: vertical offset, and planar reach from both the last pod and the
	/// train.
	/// </summary>
	private float maxYpull = 20f;
	private float maxPull = 50f;
	private static Dictionary<string, int> em;

	/// <summary>
	/// The lists are made here, not in Start, so they exist before any Start method adds pods.
	/// </summary>
	private void Awake()
	{
		pods = new List<GameObject>();
		links = new List<TrainLink>();
		
		sfx = gameObject.GetComponent<TrainSFX>();
	}

	void Start()
	{
		// Requires a parent; only a parent tagged Player gets click input.
		if (gameObject.transform.parent.tag == "Player") {
			IC = InputController.Instance;
			KNKVOObservable.addObserverToKeyPathWithOptions(IC, this, "ClickState", KNKeyValueObservingOptions.KNKeyValueObservingOptionNew, null);
		}
		// Destroyed objects are reported through this event and cut from the train along with the
		// pods behind them.
		GameController.Instance.ObjectDestroyed += ObjectDestroyed;
		shipRef = transform.parent.gameObject;
		isPlayers = (shipRef == GameController.Instance.playerReference);
	}

	void Update()
	{
	}

	/// <summary>
	/// The passed object is replaced by the InputController's radius pick; trains, players, ammo,
	/// objects whose marker or enemy component says not tuggable, and objects already in pods are
	/// skipped.
	/// </summary>
	public void HandleObjectClicked(GameObject obj)
	{
		InputController.Instance.UpdateClickRadiusHits();
		obj = InputController.Instance.GetRadiusClickObject();
		if (obj != null) {
			if (obj.tag != "Train" && obj.tag != "Player" && obj.tag != "Ammo") {
				TuggableMarker ct = obj.GetComponent<TuggableMarker>();
				if (ct == null || ct.isTuggable) {
					BaseEnemyBehavior be = obj.GetComponent<BaseEnemyBehavior>();
					if (be == null || be.isTuggable) {
						if (!pods.Contains(obj)) {
							AddToTrain(obj);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A hold waits podRemoveTime, then removes the object only if the click is still HOLD and the
	/// object is still among fresh radius hits.
	/// </summary>
	public void HandleObjectHold(GameObject obj)
	{
		InputController.Instance.UpdateClickRadiusHits();
		obj = InputController.Instance.GetRadiusClickObject();
		if (obj != null && obj.tag != "Train" && obj.tag != "Player")
			StartCoroutine(ClickHold(podRemoveTime, obj));
	}

	IEnumerator ClickHold(float f, GameObject obj){
		yield return new WaitForSeconds(f);
		if (InputController.Instance.ClickState == InputController.ClickStates.HOLD) {
				InputController.Instance.UpdateClickRadiusHits();
			foreach (RaycastHit rch in InputController.Instance.ClickRadiusHits) {
				if (rch.collider.gameObject == obj) {
					RemoveFromTrain(obj);
					break;
				}
			}
		}
	}

	/// <summary>
	/// link is measured from the last pod, or from the train when empty; center is always measured
	/// from the train. The object is refused only when both exceed maxPull, or its vertical offset
	/// exceeds maxYpull. Example: last pod 30 away and train 60 away is accepted; 60 and 55 is
	/// refused; a y offset of 25 is refused either way.
	/// </summary>
	public bool AddToTrain(GameObject obj)
	{
		Vector3 link;
		Vector3 center = Vector3.one;
		if (pods.Count > 0) {
			link = obj.transform.position - pods[pods.Count - 1].transform.position;
			center = obj.transform.position - transform.position;
		} else {
			link = obj.transform.position - transform.position;
			center = obj.transform.position - transform.position;
		}


		if ((link.magnitude > maxPull && center.magnitude > maxPull) || Mathf.Abs(link.y) > maxYpull) {
			if(!obj.name.Contains("Freighter"))
			sfx.cannotAttach.Play();
			return false;
		}
		return InsertIntoTrain(obj, pods.Count);
	}

	/// <summary>
	/// index is the pod slot the object will take. On the first insert the train object fills slot
	/// 0, the link uses baseLinkLength and index becomes 1. Returns false for a null object, one
	/// already in pods, or one without a non-kinematic rigidbody.
	/// </summary>
	public bool InsertIntoTrain(GameObject obj, int index)
	{
		Debug.Log(string.Format("insert {0} at position {1}", obj.name, index));
		float length = linkLength;
		if (pods.Count == 0) {
			pods.Add(gameObject);
			length = baseLinkLength;
			index = 1;
		}

		if (obj != null && !pods.Contains(obj)) {
			PodBehavior pb = obj.GetComponent<PodBehavior>();
			if (pb != null && pb.onPedestal) {
				pb.RemoveFromPedestal();
			}
			if (obj.GetComponent<Rigidbody>() != null) {
				if (obj.rigidbody.isKinematic) {
					Debug.Log("You may not connect kinematic objects to the train.");
					sfx.cannotAttach.Play();
					return false;
				}
			} else {
				Debug.LogWarning("Non-rigidbody objects can't be dragged, sorry.");
				sfx.cannotAttach.Play();
				return false;
			}

			// at this point, object can be connected to this train, seize it and remove it from other trains first.
			if (canCut) {
				RemoveFromOtherTrains(obj);
			}

			GameObject link = new GameObject("Link");
			TrainLink tl = link.AddComponent(this.GetLinkType()) as TrainLink;
			tl.length = length;
			tl.xElasticity = xElasticity;
			tl.yElasticity = yElasticity;
			tl.zElasticity = zElasticity;
			tl.forceFactor = forceFactor;
			tl.hitchRating = hitchRating;
			tl.tensileStrength = tensileStrength;
			tl.head = pods[index - 1];
			tl.tail = obj;
			// Saved before CleanForTrain freezes rotation, so PrepareForRemoval can restore the
			// constraints the object had.
			tl.initTailConstraints = obj.transform.rigidbody.constraints;
			tl.train = this;
			// Inserting mid-train makes the object the new head of the link that held the pod now
			// behind it. Example: pods [T,A,B] with links [T-A, A-B], inserting X at 2 gives links
			// [T-A, A-X, X-B] and pods [T,A,X,B].
			if (pods.Count > 1 && index < pods.Count) {
				links[index - 1].head = obj;
			}
			links.Insert(index - 1, tl);

			CleanForTrain(obj);

			TrainMarker tm = obj.GetComponent<TrainMarker>();
			if (tm == null) {
				tm = obj.AddComponent<TrainMarker>();
			}
			tm.ship = this.transform.parent.gameObject;

			pods.Insert(index, obj);
			if (pb != null) {
				pb.AddedToTrain(this);
			}

			sfx.addPodSound.Play();
			if (isPlayers) {
				CreateMenu(obj);
			}
			return true;
		}
		return false;
	}

	// make sure the object's parameters are set correctly for use on a train
	public void CleanForTrain ( GameObject obj ) {
		// Rotation is frozen so that only the link forces move the object.
		obj.transform.rotation = Quaternion.identity;
		Rigidbody r = obj.GetComponent<Rigidbody>();
		if(r != null){
			r.velocity = Vector3.zero;

			r.constraints = r.constraints
					| RigidbodyConstraints.FreezeRotationX
					| RigidbodyConstraints.FreezeRotationY
					| RigidbodyConstraints.FreezeRotationZ;
		}
	}

	// revert an object's parameters to non-train states
	public void PrepareForRemoval( GameObject obj, TrainLink link ) {
		// Only markers naming this train's ship are destroyed; the menu is closed at once and
		// destroyed after 0.5 seconds.
		if(obj == null)
			return;

		Rigidbody r = obj.GetComponent<Rigidbody>();
		if(r != null){
			r.constraints = link.initTailConstraints;
		}
		TrainMarker[] tms = obj.GetComponents<TrainMarker>();
		foreach (TrainMarker tm in tms) {
			if (tm.ship == this.transform.parent.gameObject) {
				Destroy(tm);
			}
		}
		// remove the pod menu
		PodMenu menu;
		if (menus.TryGetValue(obj, out menu)) {
			menu.Close();
			Destroy(menu, 0.5f);
			Destroy(menu.gameObject, 0.5f);
			menus.Remove(obj);
		}
	}

	public bool RemoveFromTrain(GameObject obj)
	{
		// Index 0 (the train itself) and absent objects (-1) return false. Pods are removed from
		// the back down to index, so each RemoveAt leaves lower indices valid and pod c's link is
		// always links[c-1]. Example: pods [T,A,B,C], removing A drops C, B and A with links 2, 1
		// and 0, leaving [T].
		int index = pods.IndexOf(obj);
		if (index > 0) {
			// we cut off any objects after the one selected.
			for (int c = pods.Count - 1; c >= index; c--) {
				Debug.Log("pod index: "+ c);
				if(pods[c] != null){
					PodBehavior pb = pods[c].GetComponent<PodBehavior>();
					if(pb != null){
						pb.RemovedFromTrain(this);
					}
				}
				int linkIndex = c - 1;
				TrainLink tl = links[linkIndex];
				PrepareForRemoval(pods[c], tl);
				links.RemoveAt(linkIndex);
				// Disabling stops the link's Update before the deferred Destroy takes effect.
				tl.enabled = false;
				Destroy(tl.gameObject);
				Destroy(tl);
				pods.RemoveAt(c);
			}
			sfx.removePodSound.Play();
			return true;
		}
		return false;
	}

	public void Clear(){
		// A copy is iterated because RemoveFromTrain changes pods; the first real pod removes all
		// the others, so pods ends as just the train.
		var podsCopy = new List<GameObject>(pods);
		foreach(GameObject go in podsCopy){
			RemoveFromTrain(go);
		}
	}

	#region observer stuff
	/// <summary>
	/// Only ClickState changes are handled, and only a change to DOWN triggers a pick.
	/// </summary>
	public void observeValueForKeyPathOfObject(string keyPath, object obj, Dictionary<string, object> change,  object context)
	{
		switch(keyPath){
		case "ClickState":
			if(InputController.Instance.ClickState == InputController.ClickStates.DOWN){
				HandleObjectClicked(InputController.Instance.CursorObject);
			}
			break;
		}
	}
	#endregion

	#region render link stuff
	/// <summary>
	/// Draws one line through all pod positions and drops destroyed entries from pods.
	/// </summary>
	void RenderLinks()
	{
		lineRenderer.SetVertexCount(0);
		lineRenderer.SetVertexCount(pods.Count);
		int vc = 0;
		for (int c = 0; c < pods.Count; c++) {
			if (pods[c] == null) {
				pods.RemoveAt(c);
			} else {
				GameObject pod = pods[c];
				lineRenderer.SetPosition(vc, pod.transform.position);
				vc++;
				if(vc < pods.Count)
					lineRenderer.SetPosition(vc, pod.transform.position);
				// end of the links, we don't need to draw last point because nothing is attached.
			}
		}
	}
	#endregion

	/// <summary>
	/// Each other train cuts the object and everything behind it.
	/// </summary>
	public void RemoveFromOtherTrains(GameObject obj) {
		GameObject[] allTrains = GameObject.FindGameObjectsWithTag("Train");
		foreach (GameObject train in allTrains) {
			if (train != this.gameObject) {
				TrainBehavior tb = train.GetComponent<TrainBehavior>();
				if (tb != null) {
					tb.RemoveFromTrain(obj);
				}
			}
		}
	}

	/// <summary>
	/// Only pods with at least one astronaut fire, through every BaseGun in their children.
	/// </summary>
	public void Fire () {
		foreach(GameObject o in pods){
			if(o == null){
				continue;
			}

			PodBehavior pb = o.GetComponent<PodBehavior>();
			if (pb != null && pb.astronautCount > 0) {
				BaseGun[] guns = o.GetComponentsInChildren<BaseGun>();
				foreach(BaseGun bg in guns){
					bg.Fire();
				}
			}
		}
	}

	public void Reset () {
		foreach (GameObject o in pods) {
			o.transform.eulerAngles = Vector3.zero;
		}
		foreach (TrainLink link in links) {
			link.length = linkLength;
		}
	}

	/// <summary>
	/// Fans the pods behind the train over 180 degrees of yaw and changes the link lengths, then
	/// Reset undoes both after 10 seconds. Example: 4 pods gives step 60; pods 1-3 turn 0, 60 and
	/// 120 degrees, and with linkLength 5 the links become 2, 5 and 8.
	/// </summary>
	public void ShowTail() {
		int start = 1;
		float step = 180f/(pods.Count - start);
		for (int i=start;i<pods.Count;i++) {
			pods[i].transform.eulerAngles = new Vector3(0, step*(i-start), 0);
			int linkIndex = i-1;
			links[linkIndex].length = linkLength + (linkLength * (((step * (linkIndex - start)))/100));
		}

		StartCoroutine(HideTail(10));
	}

	IEnumerator HideTail (float delay) {
		yield return new WaitForSeconds(delay);
		Reset();
	}

	/// <summary>
	/// Same fan as ShowTail, one pod every 0.2 seconds, with no reset scheduled.
	/// </summary>
	IEnumerator DoShowTail() {
		int start = 1;
		float step = 180f/(pods.Count - start);
		for (int i=start;i<pods.Count;i++) {
			pods[i].transform.eulerAngles = new Vector3(0, step*(i-start), 0);
			int linkIndex = i-1;
			links[linkIndex].length = linkLength + (linkLength * (((step * (linkIndex - start)))/100));
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Pods with a PodBehavior can change the default menu through UpdateMenu.
	/// </summary>
	private	void CreateMenu(GameObject objPod) {
		PodBehavior pb = objPod.GetComponent<PodBehavior>();
		if (pb != null) {
			PodMenu pm = CreateDefaultMenu(objPod);
			pb.UpdateMenu(pm);
		} else {
			CreateDefaultMenu(objPod);
		}
	}

	/// <summary>
	/// The verbs ignore their argument and capture objPod and pm. Adjust looks up the index at
	/// click time, so it finds the pod's current link even after bumps. A later menu for the same
	/// pod replaces this entry.
	/// </summary>
	private PodMenu CreateDefaultMenu(GameObject objPod) {
		string[] buttons = new string[]{"Remove", "Adjust", "Bump"};
		GameObject podMenu = PodMenu.Generate(objPod, buttons);
		PodMenu pm = podMenu.GetComponent<PodMenu>();

		pm.GetButton("Remove").Verb = delegate(GameObject obj) {
			pm.Close();
			RemoveFromTrain(objPod);
		};
		pm.GetButton("Adjust").Verb = delegate(GameObject obj) {
			int index = pods.IndexOf(objPod);
			if(index > 0){
				TrainLink tl = links[index - 1];
				StartCoroutine(AdjustPod(objPod, tl, pm));
			} else {
				Debug.Log ("Unable to find train link");
				pm.Close();
			}
		};

		pm.GetButton("Bump").Verb = delegate (GameObject obj) {
			StartCoroutine(BumpPod(objPod, pm));
		};
		menus[objPod] = pm;
		return pm;
	}

	/// <summary>
	/// rotInfluence is the sign of the horizontal drag (-1, 0 or 1), so the pod turns 30 degrees
	/// per 0.3 seconds while pressed; a drag x of -4 gives -30.
	/// </summary>
	IEnumerator RotatePodLocked(GameObject objPod, PodMenu pm) {
		while (InputController.Instance.ClickState == InputController.ClickStates.HOLD || InputController.Instance.ClickState == InputController.ClickStates.DOWN) {
			InputController.Instance.allowFire = false;
			float rotInfluence = InputController.Instance.DragVector.x * (InputController.Instance.DragVector.x != 0 ? 1/Mathf.Abs(InputController.Instance.DragVector.x) : 0);
			objPod.transform.Rotate(Vector3.up * (30f * rotInfluence));
			yield return new WaitForSeconds(0.3f);
		}
		InputController.Instance.allowFire = true;
		pm.Close();
	}
	/// <summary>
	/// Each frame while pressed, the larger drag axis wins: z changes the link length, clamped to
	/// 1..50, and x rotates the pod by that many degrees. Firing is blocked meanwhile.
	/// </summary>
	IEnumerator AdjustPod(GameObject objPod, TrainLink link, PodMenu pm)
	{
		sfx.adjustButtonSound.Play();
		while (InputController.Instance.ClickState == InputController.ClickStates.HOLD || InputController.Instance.ClickState == InputController.ClickStates.DOWN) {
			InputController.Instance.allowFire = false;
			if(Mathf.Abs(InputController.Instance.DragDelta.z) > Mathf.Abs(InputController.Instance.DragDelta.x)){
				link.length = Mathf.Clamp(link.length + InputController.Instance.DragDelta.z, 1, 50);
			} else {
				objPod.transform.Rotate(Vector3.up * InputController.Instance.DragDelta.x);
			}
			yield return new WaitForSeconds(0);
		}
		InputController.Instance.allowFire = true;
		sfx.adjustButtonSound.Stop();
	}

	/// <summary>
	/// After release, a forward drag (z &gt;= 0) gives -1, toward the train; any other drag gives
	/// +1. A pod is never bumped off either end. Otherwise the pod leaves pods and its neighbours
	/// are bridged. Example: links [T-A, A-B, B-C], bumping B turns A-B into A-C and destroys B-C.
	/// For the last pod its own link is simply removed.
	/// </summary>
	IEnumerator BumpPod(GameObject objPod, PodMenu pm)
	{
		int podIndex = pods.IndexOf(objPod);
		while (InputController.Instance.ClickState == InputController.ClickStates.HOLD || InputController.Instance.ClickState == InputController.ClickStates.DOWN) {
			InputController.Instance.allowFire = false;
			yield return new WaitForSeconds(0);
		}
		int delta = InputController.Instance.DragVector.z >= 0 ? -1 : 1;
		Debug.Log(string.Format("bump {0} / {1}",  podIndex, delta));
		InputController.Instance.allowFire = true;

		if(isBumping) {
			sfx.upgradeFailSound.Play();
			Debug.Log("You cannot bump a pod while a pod is already being bumped");
		} else if (delta == -1 && podIndex == 1 || delta == 1 && podIndex == pods.Count -1 ) {
			sfx.upgradeFailSound.Play();
			Debug.Log("You cannot bump a pod off of the train.");
		} else {
			TrainLink front = links[podIndex - 1];
			if (podIndex < links.Count) {
				TrainLink back = links[podIndex];
				front.tail = back.tail;
				links.Remove(back);
				Destroy(back.gameObject);
			}
			else {
				links.Remove(front);
				Destroy(front.gameObject);
			}
			pods.Remove(objPod);
			CleanPodList();
			StartCoroutine(BumpMovement(objPod, podIndex, delta));
		}
	}

	/// <summary>
	/// From the second-to-last slot down to slot 1, a null slot takes the following pod and the
	/// later slot is dropped, closing the gap.
	/// </summary>
	void CleanPodList() {
		for (int i=pods.Count-2;i>0;i--) {
			if(pods[i] == null){
				pods[i] = pods[i+1];
				pods.RemoveAt(i+1);
			}
		}
	}

	IEnumerator BumpMovement(GameObject obj, int podIndex, int delta) {
		isBumping = true;
		float yDelta = 10f;
		float step = 0.1f;
		float yStep = 0.2f;
		float bumpTime = 1.5f;
		// destIndex is the neighbour the pod moves over. Example: pods [T,B,C] after A left slot 1
		// with delta 1: trainPos 2, destIndex 1 (B), and reinsertion gives [T,B,A,C].
		int trainPos = podIndex + delta;
		int destIndex = delta > 0 ? trainPos - 1 : trainPos;
		Vector3 destination = pods[destIndex].transform.position + new Vector3(0,yDelta,0);
		// This loop runs only while the pod is above the target, and lowers it in steps toward it.
		while (obj.transform.position.y - destination.y > yStep) {
			obj.transform.position -= new Vector3(0, yStep,0);
			yield return new WaitForSeconds(0.1f);
		}
		obj.transform.position = new Vector3(obj.transform.position.x, destination.y, obj.transform.position.z);
		Vector3 start = obj.transform.position;
		// Moving back onto the last pod has no link at destIndex, so that case only moves the
		// position.
		if (destIndex < pods.Count - 1 || (destIndex == pods.Count - 1 && delta < 0)) {
			int linkIndex = destIndex + (delta > 0 ? 0 : -1);
			float origLength = links[linkIndex].length;
			// 15 steps of t = 0.1*i; Lerp clamps t at 1, so the later steps hold at destination.
			// The link grows by each step's travel and gets its length back afterwards.
			for (int i=0;i<bumpTime/step;i++) {
				Vector3 pos = Vector3.Lerp(start, destination, step*i);
				links[linkIndex].length += (pos - obj.transform.position).magnitude;
				obj.transform.position = pos;
				yield return new WaitForSeconds(0.02f);
			}
			links[linkIndex].length = origLength;
		} else {
			for (int i=0;i<bumpTime/step;i++) {
				Vector3 pos = Vector3.Lerp(start, destination, step*i);
				obj.transform.position = pos;
				yield return new WaitForSeconds(0.02f);
			}
		}
		// The pod is dropped to the player's height before InsertIntoTrain rebuilds its link and
		// menu.
		obj.transform.position = new Vector3(obj.transform.position.x,GameController.Instance.playerReference.transform.position.y,obj.transform.position.z);
		InsertIntoTrain(obj, trainPos);
		yield return new WaitForSeconds(0.3f);
		isBumping = false;
	}

	private void ObjectDestroyed(GameObject sender)
	{
		RemoveFromTrain(sender);
	}

	/// <summary>
	/// Returns the component type name that InsertIntoTrain passes to AddComponent.
	/// </summary>
	string GetLinkType()
	{
		switch (linkType){
		case LinkType.Original:
			return "TrainLink";
		case LinkType.Velocity:
			return "VelocityTrainLink";
		default:
			return "TrainLink";
		}
	}
}
