// Enemy movers whose impulse range can be rescaled.
public interface IEnemyMovement {
	float MinForce { get; set; }
	float MaxForce { get; set; }
}
