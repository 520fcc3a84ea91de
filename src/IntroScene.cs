using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroScene : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        // Loads the scene at build index 1, so the main scene must stay at that position in the
        // build settings.
        SceneManager.LoadScene(1);
    }
}
