/*
 * Plain holder for the fullscreen flag, resolution index and quality level, all set once through
 * the constructor.
 */
using SimpleJSON;

public class GameSettings {
	public bool isFullscreen;
	public int resolutionIndex;
	public int quality;

	public GameSettings(bool fs, int ri, int qt)
    {
		isFullscreen = fs;
		resolutionIndex = ri;
		quality = qt;
    }
}
