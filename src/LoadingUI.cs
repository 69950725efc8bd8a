/*
 * Fades a cover image to opaque over 0.3 seconds when the broadcast game state becomes PreLoading,
 * and back to transparent on PostLoading; every other state is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class LoadingUI : MonoBehaviour
{
    public Image coverBg;

    void Start ()
    {
        MessageBroker.Default.Receive<GameState>().Subscribe(s=> { OnGameStateChange(s); }); 
    }

    void OnGameStateChange(GameState state)
    {
        switch (state)
        {
            case GameState.PreLoading:
                FadeIn();
                break;
            case GameState.PostLoading:
                FadeOut();
                break;
        }
    }

    void FadeIn ()
    {
        coverBg.DOFade(1, 0.3f);
    }
    void FadeOut()
    {
        coverBg.DOFade(0, 0.3f);
    }
}
