// Laser beam colour animations.
public interface ILaserAnimation {
	void Bootstrap();
	void Activate();
	void Deactivate();
}
