/*
 * Spawns a leader and member enemies that hold slots in a shape around it, then reacts once when
 * the leader dies. Start builds parallel slot and member lists, spawns everyone, and HoldFormation
 * computes slot offsets and hands each one to its member through formCallback. Each frame the
 * anchor follows the leader, Cycle rotates slots and a timer refills empty ones. After the leader
 * dies, LeaderDied converts or regroups the members, and when none remain the connected object is
 * activated. positions[i] and members[i] describe the same slot, so both lists must change
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

public class FormationBehavior : MonoBehaviour {
	public enum FormationShape{
		Chevron,
		InvertedChevron,
		Triangle,
		Ring,
		Manual
	}
	public enum LeaderDeathOption{
		Kamikaze,
		Pursue,
		Ring,
		Line
	}
	public delegate void FormCallback( Vector3 pos, FormationMemberBehavior mem);
	public GameObject leader;
	public GameObject leaderPrefab;
	public Vector3 leaderOffset;
	public List<GameObject> enemies = new List<GameObject>();
	public List<Vector3> positions;
	public List<FormationMemberBehavior> members = new List<FormationMemberBehavior>();
	public int memberCount = 6;
	public int respawnCount = 1;
	public float memberSize = 20;
	public float formationRadius = 50;
	public float minSpeed = 10;
	public float maxSpeed = 15;
	public float cycleDelay = 2.0f;
	public float respawnDelay;
	public LeaderDeathOption deathOption = LeaderDeathOption.Ring;
	public GameObject connectedObject;
	public GameObject target;
	private float _cycleCounter;
	public bool armorLeader;
	
	private float _counter;
	public FormationShape shape;
	private bool _leaderDead = false;
	private List<GameObject> _converted = new List<GameObject>();

	void Awake () {
	
	}
	// Use this for initialization
	void Start () {
		// Slots start as zero offsets with null members; SpawnEnemies fills them and HoldFormation
		// then sets the real offsets.
		positions = new List<Vector3>( memberCount );
		members = new List<FormationMemberBehavior>( memberCount );
		for(int i = 0; i < memberCount; i++){
			positions.Add( Vector3.zero );
			members.Add( null );
		}
		leader = (GameObject) Instantiate( leaderPrefab );
		leader.transform.position = transform.position + leaderOffset;
		if ( armorLeader ){
			leader.GetComponent<DamageableBehavior>().invulnerable = true;
		}
		SpawnEnemies( memberCount);
		if( target == null){
			target = GameController.Instance.playerReference;
		}
		
		HoldFormation();
	}
	
	// Update is called once per frame
	void Update () {
		int remainingMembers = CountRemainingMembers();
		//No leader
		if(leader == null){
			// _leaderDead makes LeaderDied run only once after the leader is destroyed.
			if( !_leaderDead ){
				LeaderDied();
				_leaderDead = true;
			}
			
			// Members turned kamikaze or pursuer count until they die; the connected object is
			// activated once.
			if( remainingMembers == 0 && !_converted.Exists( c => c != null ) ){
				EnemiesCleared();
				enabled = false;
			}
			
		}else{
			// An armored leader can only be hurt once all its members are gone.
			if( armorLeader && remainingMembers == 0){
				leader.GetComponent<DamageableBehavior>().invulnerable = false;
			}
			transform.position = leader.transform.position - leaderOffset;
			Cycle();
		}
		//Respawn enemies
		if( respawnDelay > 0 && _counter >= respawnDelay ){
			SpawnEnemies( respawnCount );
			_counter = 0;
		}else{
			_counter += Time.deltaTime;
		}
	}
	
	void SpawnEnemies( int count ){
		//If the leader doesn't exist there is no formation
		if( leader == null ){
			return;
		}
		int enemyIndex = 0;
		int spawned = 0;
		// Only empty slots are filled, stopping after count spawns; enemyIndex advances on every slot, so
		// the enemy prefab type depends on slot index. Removed members take their slot with them.
		for( int m = 0; m < members.Count; m++ ){
			//Is there already a member here?
			if( members[m] == null){
				//Spawn the next enemy
				GameObject newGuy =(GameObject) Instantiate( enemies[enemyIndex]);
			
				FormationMemberBehavior mem = newGuy.AddComponent<FormationMemberBehavior>();
				mem.minSpeed = minSpeed;
				mem.maxSpeed = maxSpeed;
				mem.formation = this;
				// Uses the slot's current offset; at Start these are still zero until
				// HoldFormation runs.
				mem.formationVector = positions[m];
				newGuy.transform.position = transform.position;
				members[m] = mem;
				spawned++;
			}
			//If we have a list of enemies, cycle through them before spawning another
			enemyIndex++;
			if( enemyIndex == enemies.Count){
				enemyIndex = 0;
			}
			if( spawned == count ){
				break;
			}
		}
	}
	
	public void UpdatePositions(){
		// Resets every slot to a zero offset, one per member, which keeps both lists the same
		// length but discards the shape until it is computed again.
		positions.Clear();
		for(int i = 0; i < members.Count; i++){
			positions.Add( Vector3.zero );
		}
	}
	
	public void HoldFormation(){
		// Manual has no shape to form, so it keeps the slots it has.
		if( leader != null && shape != FormationShape.Manual){
			positions = GetFormationPositions( formCallback );
		}
	}
	void Cycle(){
		// Every cycleDelay seconds each slot takes the next slot's offset and the last takes the
		// first, e.g. [A,B,C] becomes [B,C,A], and members get their new offsets; a cycleDelay of
		// zero or less disables it.
		if( cycleDelay > 0 && _cycleCounter >= cycleDelay ){
			Vector3 temp = positions[0];
			for( int i = 0; i < positions.Count; i++ ){
				if( i == positions.Count-1){
					positions[i] = temp;
				}else{
					positions[i] = positions[i+1];
				}
				if( members[i] != null ){
					members[i].formationVector = positions[i];
				}
			}
			_cycleCounter = 0;
		}else{
			_cycleCounter += Time.deltaTime;
		}
	}

	public List<Vector3> GetFormationPositions( FormCallback callback){
		// Manual matches no case, so it returns an empty list.
		List<Vector3> pos = new List<Vector3>();
		switch( shape ){
			case FormationShape.Chevron:
				pos = FormChevron( callback);
				break;
			case FormationShape.InvertedChevron:
				pos = FormInvertedChevron( callback);
				break;
			case FormationShape.Triangle:
				pos = FormTriangle( callback);
				break;
			case FormationShape.Ring:
				pos = FormRing( callback);
				break;
		}
		return pos;
	}
	/// <summary>
	/// pos arrives in world space, so subtracting the anchor stores the slot as an offset again.
	/// </summary>
	void formCallback( Vector3 pos, FormationMemberBehavior member){
		if( member != null ){
			member.formation = this;
			member.formationVector = pos - transform.position;
			member.target = target;
		}
		
	}

	List<Vector3> FormChevron( FormCallback formCallback){
		List<Vector3> pos = new List<Vector3>();
		for( int i = 0; i < memberCount; i++ ){
			// Even slots step right and back, odd slots left and back; with memberSize 20, slots 0
			// to 4 are (0,0,0), (-20,0,-20), (20,0,-20), (-40,0,-40), (40,0,-40), a V behind slot
			// 0.
			Vector3 v = new Vector3( ( i % 2==0 ? i/2 :  -(i/2+1) ) * memberSize, 0, (i%2==0 ?  i/2 : i/2+1) * -memberSize);
			if( formCallback != null ){
				// members[i] is read only when a callback is given, so previews with a null
				// callback need no members.
				formCallback( v + transform.position, members[i]);
			}
			pos.Add( v);
		}
		return pos;
	}
	
	List<Vector3> FormInvertedChevron( FormCallback formCallback){
		List<Vector3> pos = new List<Vector3>();
		for( int i = 0; i < memberCount; i++){
			Vector3 v = new Vector3((i%2==0 ? i/2 :  -(i/2+1)) * memberSize, 0,(i%2==0? i/2 : i/2+1) * memberSize);
			if( formCallback != null ){
				formCallback( v + transform.position, members[i]);
			}
			pos.Add( v );
		}
		return pos;
	}
	
	List<Vector3> FormTriangle( FormCallback formCallback){
		int row = 1;
		int stepCount = 0;
		int height = 1;
		Vector3 v = Vector3.zero;
		List<Vector3> pos = new List<Vector3>();
		// Slot 0 sits at the anchor and is added without a callback, so its member keeps its
		// current formationVector.
		pos.Add( v);
		for(int i = 1; i < memberCount; i++ ){
			// The first slot of a row starts half the row width to the left; later ones step right
			// by memberSize.
			if( i == stepCount + 1 ){
				v = new Vector3( -0.5f*row*memberSize, 0, row* memberSize);
			}else{
				v = new Vector3(v.x + memberSize, v.y, v.z);
			}
			if( formCallback != null){
				formCallback( v + transform.position, members[i]);
			}
			pos.Add ( v );
			// With memberSize s, slots 1-2 form row 1 at z = s; the row closes at i = 2, so slots
			// 3-5 sit at z = 2s from x = -s to s, and slot 6 starts row 3.
			if( i == stepCount + height + 1 ){
				row++;
				height = i - stepCount;
				stepCount = i;
			}
		}
		return pos;
	}
	
	public List<Vector3> FormRing( FormCallback formCallback){
		Vector2[] circle = Helper.GenerateCircle( memberSize*2, 0,360, memberCount);
		List<Vector3> pos = new List<Vector3>();
		foreach( Vector2 v in circle){
			Vector3 v2 = new Vector3( v.x, 0, v.y );
			if( formCallback != null ){
				// pos.Count is the index of the slot being added, so members must be at least as
				// long as the circle.
				formCallback( v2 + transform.position, members[pos.Count]);
			}
			pos.Add( v2 );
		}
		return pos;
	}
	
	public void FindNewLeader(){
		//Check if any of our formation members have died
		for( int i = members.Count-1; i >=0; i-- ){
			if( members[i] == null ){
				members.RemoveAt(i);
			}
		}
	}
	public int CountRemainingMembers(){
		int count = 0;
		foreach( FormationMemberBehavior member in members){
			if( member != null){
				count++;
			}
		}
		return count;
	}
	public void CleanMemberList(){
		List<FormationMemberBehavior> temp = new List<FormationMemberBehavior>();
		foreach( FormationMemberBehavior member in members){
			if( member != null){
				temp.Add ( member );
			}
		}
		members = temp;
	}
	
	public void AddMember( FormationMemberBehavior fm){
		// Appends a zero-offset slot so members and positions stay the same length; a member
		// already present is ignored.
		if( !members.Contains( fm) ){
			fm.formation = this;
			members.Add ( fm);
			positions.Add( Vector3.zero );	
		}
		
	}
	public void RemoveMember( FormationMemberBehavior fm){
		if( members.Contains(fm)){
			fm.formation = null;
			members.Remove( fm);
			PursuingBehavior pb = fm.gameObject.GetComponent<PursuingBehavior>();
			if( pb != null){
				Destroy( pb);
			}
			FindNewLeader();
		}
		// Runs even when fm was not a member, so every slot offset is reset to zero.
		UpdatePositions();
	}
	public void LeaderDied(){
		switch( deathOption ){
			case LeaderDeathOption.Kamikaze:
				GoKamikaze();
				break;
			case LeaderDeathOption.Pursue:
				GoPursue();
				break;
			case LeaderDeathOption.Ring:
				GoRing();
				break;
			case LeaderDeathOption.Line:
				GoLine();
				break;	
		}
	}
	
	void GoKamikaze(){
		for(int i = 0; i < members.Count; i++){
			if( members[i] == null){
				continue;
			}
			// Recording the object keeps Update from reporting the enemies cleared until each
			// converted enemy is destroyed.
			_converted.Add( members[i].gameObject );
			PursuingBehavior p = members[i].gameObject.AddComponent<PursuingBehavior>();
			p.rigidbody.velocity = Vector3.zero;				
			p.target = GameController.Instance.playerReference;
			p.minSpeed = minSpeed;
			p.maxSpeed = maxSpeed;
			p.holdDistance = 0;
			p.kamikaze = true;
			p.kamikazeDistance = 75;
			p.kamikazeSpeedBoost = 2;
			KamikazeBehavior k = members[i].gameObject.AddComponent<KamikazeBehavior>();
			k.dieOnCollision = true;
			// Damage is 200 scaled by the weaponDamage curve evaluated at
			// GameController.LevelFloat() divided by 30.
			k.damage = 200 * GameController.weaponDamage.Evaluate( GameController.LevelFloat() / 30f);
			// Only the FormationMemberBehavior component is destroyed; the enemy stays alive as a
			// pursuer.
			Destroy(members[i]);
		}
		// Clearing both lists makes CountRemainingMembers return zero from here on.
		members.Clear();
		positions.Clear();
	}
	void GoPursue(){
		for(int i = 0; i < members.Count; i++){
			if( members[i] == null){
				continue;
			}
			_converted.Add( members[i].gameObject );
			PursuingBehavior p = members[i].gameObject.AddComponent<PursuingBehavior>();
			p.rigidbody.velocity = Vector3.zero;				
			p.target = GameController.Instance.playerReference;
			p.minSpeed = minSpeed;
			p.maxSpeed = maxSpeed;
			p.holdDistance = 50;
			p.kamikaze = false;
			Destroy(members[i]);
		}
		members.Clear();
		positions.Clear();
	}
	void GoRing(){
		//Make sure to clean the list
		CleanMemberList();
		// With the leader gone HoldFormation would do nothing, so the ring is built directly from
		// the survivors around the anchor's last position.
		memberCount = members.Count;
		if(memberCount > 0){
			shape = FormationShape.Ring;
			positions = GetFormationPositions( formCallback );
		}
	}
	
	void GoLine(){
		Debug.LogError("Not yet implemented");
	}
	
	public void OnDrawGizmosSelected(){
		// Before Start the lists are empty, so the shape is previewed in yellow with a null
		// callback; at runtime the live slots are drawn in green.
		if( positions == null || positions.Count == 0){
			List<Vector3> pos = GetFormationPositions(null);
			foreach( Vector3 v in pos){
				Gizmos.color = Color.yellow;
				Gizmos.DrawWireCube( v + transform.position, new Vector3(memberSize,0,memberSize));
			}
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( transform.position + leaderOffset, new Vector3(memberSize,0,memberSize));
		}else{
			foreach( Vector3 v in positions){
				Gizmos.color = Color.green;
				Gizmos.DrawWireCube( v + transform.position, new Vector3(memberSize,0,memberSize));
			}
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( transform.position + leaderOffset, new Vector3(memberSize,0,memberSize));
		}
	}
	
	public void EnemiesCleared(){
		if( connectedObject != null){
			// Activates the IActivatable returned from connectedObject's behaviors, if there is
			// one.
			IActivatable activatable = Helper.GetInterfaceFromBehaviors<IActivatable>( connectedObject );
			if( activatable != null){
				activatable.Activate();
			}
		}
	}
	
	
}
