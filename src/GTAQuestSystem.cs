/*
 * Holds one static callback through which quest results are broadcast.
 */
using System;
using UnityEngine;

public class GTAQuestSystem : MonoBehaviour
{
    public static Action<bool> OnQuestCompleted;
}
