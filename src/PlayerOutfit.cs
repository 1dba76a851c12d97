/*
 * Picks the robe material by Rewired player id after a one-second wait: player 0 gets
 * robe1Material, every other id gets robe2Material.
 */
using UnityEngine;
using System.Collections;

public class PlayerOutfit : MonoBehaviour
{
    public SkinnedMeshRenderer robe;
    public Material robe1Material;
    public Material robe2Material;

    IEnumerator Start()
    {
        CharacterInput input = GetComponent<CharacterInput>();
        yield return new WaitForSeconds(1);

        if (input.PlayerInput.id == 0)
            robe.material = robe1Material;
        else
            robe.material = robe2Material;
    }
}
