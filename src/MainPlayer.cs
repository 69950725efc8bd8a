using UnityEngine;

/// <summary>
/// The local player's root object; player sits on it or on a child at zero offset.
/// </summary>
public class MainPlayer : MonoBehaviour
{
    public static MainPlayer Instance;
    public PlayerControl player;

    void Awake()
    {
        Instance = this;
        if (player == null) player = GetComponentInChildren<PlayerControl>();
    }

    public void Init(int level, int exp)
    {
        player.Init(level, exp);
    }
}
