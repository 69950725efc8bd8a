/*
 * Marks a map as a cover scene; when it is flagged as a time machine, enabling it hides the main
 * player and disabling it shows the player again. Both hooks skip the player when no main player
 * exists yet.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CoverManager : MonoBehaviour {
    public static CoverManager Instance;
    public bool isTimeMachine;
    public FloatReactiveProperty camSpeed = new FloatReactiveProperty(1);
    public bool useMenuCam = true;
    void Awake() {
        Instance = this;
    }

    void OnEnable() {
        if (MainPlayer.Instance != null && isTimeMachine) {
            MainPlayer.Instance.gameObject.SetActive(false);
        }
    }

    void OnDisable() {
        if (MainPlayer.Instance != null && isTimeMachine) {
            MainPlayer.Instance.gameObject.SetActive(true);
        }
    }
}
