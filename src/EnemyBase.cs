using UniRx;
using UnityEngine;

/// <summary>
/// What EnemyMove and EnemyWeapon read from their enemy: its hp, its state, and the subscriptions
/// that live as long as one Init.
/// </summary>
public class EnemyBase : MonoBehaviour
{
    public FloatReactiveProperty hp = new FloatReactiveProperty();
    public ReactiveProperty<EnemyState> state = new ReactiveProperty<EnemyState>();
    public CompositeDisposable disposables = new CompositeDisposable();
}
