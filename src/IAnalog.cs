// Receives a continuous signal, e.g. from a tugging analog switch.
public interface IAnalog {
	void AnalogSignal(float signal);
}
