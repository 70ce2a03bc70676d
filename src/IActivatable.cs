// Receives on/off signals from switches and other Gibbs of the logic network.
public interface IActivatable {
	void Activate();
	void Deactivate();
}
