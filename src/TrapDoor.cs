using UnityEngine;

namespace CoreWoodPieces.Functions;

/// <summary>
/// The trapdoor's door component, added in PrefabsSetup.Init and filled in by
/// RegisterPrefabs.ToZNetScene.
/// </summary>
public class TrapDoor : MonoBehaviour
{
  public string m_name = "";
  public bool m_checkGuardStone;
  public EffectList m_openEffects = new EffectList();
  public EffectList m_closeEffects = new EffectList();
}
