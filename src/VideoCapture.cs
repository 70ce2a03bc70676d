/*
 * While captureFrames is set, writes every rendered frame to a numbered PNG in a folder whose
 * existing files are deleted on start.
 */
using System.IO;
using UnityEngine;

public class VideoCapture : MonoBehaviour {
	public bool captureFrames;
	public string folder = "video_frames";
	public int frameRate = 30;

	void Start () {
		// A fixed capture rate advances game time by 1/frameRate per frame, whatever real time
		// passes.
		Time.captureFramerate = frameRate;
		if (!Directory.Exists(folder)) {
			Directory.CreateDirectory(folder);
		} else {
			DirectoryInfo di = new DirectoryInfo(folder);
			foreach (FileInfo file in di.GetFiles()) {
				file.Delete();
			}
		}
	}

	void Update () {
		if (captureFrames) {
			// For example, frame 42 becomes video_frames/00042.png.
			string filename = string.Format("{0}/{1:D05}.png", folder, Time.frameCount);
			Application.CaptureScreenshot(filename);
		}
	}
}
