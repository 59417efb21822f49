// Stand-in for the Cardboard SDK's VR device (the renderer's eye setup); its caller hands it no profile, so there is nothing to compute.
public class VRDevice {
	public void ComputeEyesFromProfile() {
	}
}
