using UniRx;
using UnityEngine;

/// <summary>
/// Places a pet beside the player that keeps following it; the pet is removed when the player's
/// items are reset.
/// </summary>
[CreateAssetMenu(fileName = "PetCfg", menuName = "Item/PetCfg", order = 0)]
public class PetCfg : ScriptableObject
{
    public FollowBehavior petPrefab;

    public void PutPet(PlayerControl player)
    {
        var pet = Instantiate(petPrefab);
        pet.transform.position = player.transform.position + (Vector3)Random.insideUnitCircle;
        Follow(pet, player.transform);
        Disposable.Create(() =>
        {
            if (pet != null) Destroy(pet.gameObject);
        }).AddTo(player.playerItem.disposables);
    }

    /// <summary>
    /// Each time the pet reaches the player it drifts a moment and follows again.
    /// </summary>
    static void Follow(FollowBehavior pet, Transform target)
    {
        pet.FlyOut(target, () =>
        {
            if (pet != null) Follow(pet, target);
        });
    }
}
