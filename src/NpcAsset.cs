/*
 * Keeps the NPC list behind a static instance set in Awake. Lookups pick at random among one type,
 * or take the first match by object name.
 */
using System.Linq;
using UnityEngine;

public class NpcAsset : MonoBehaviour
{
    public static NpcAsset Instance;

    public NpcTypes[] npcs;

    void Awake()
    {
        Instance = this;
    }

    public NpcTypes GetRandomNpc(NpcTypes.NpcType type)
    {
        NpcTypes[] ofType = npcs.Where(npc => npc.npcType == type).ToArray();
        // The upper bound is exclusive, so every match can be picked.
        return ofType[Random.Range(0, ofType.Length)];
    }

    public NpcTypes GetExactNpc(string npcName)
    {
        return npcs.FirstOrDefault(npc => npc.gameObject.name == npcName);
    }
}
