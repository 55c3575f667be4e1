// Plays the engine's part: builds a scene, turns the quest on, puts the player in the car and,
// sending "Update" as each frame, drives one unit a frame towards the marker that shows.
using System;
using System.Linq;
using CarControl;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

var scene = new Scene();
GTAQuestSystem.OnQuestCompleted += state => Console.WriteLine($"quest completed: {state}");
scene.quest.SetActive(true);
CarEnterBtn.inst.GetInTheCar(scene.player, scene.car);

GameObject heading = null;
for (int frame = 1; scene.quest.activeSelf; frame++)
{
    scene.quest.SendMessage("Update");
    GameObject marker = scene.job.positions.SelectMany(stop => new[] { stop.startPosition, stop.endPosition }).FirstOrDefault(m => m.activeSelf);
    if (marker && marker != heading)
    {
        Console.WriteLine($"frame {frame}: car at {scene.car.transform.position}, heading for {marker.name}");
        heading = marker;
    }
    if (marker) scene.car.transform.position = Vector3.MoveTowards(scene.car.transform.position, marker.transform.position, 1);
}

/// <summary>
/// What the engine would load; the quest object is off until the caller turns it on.
/// </summary>
public class Scene
{
    public readonly GameObject quest = new GameObject("Taxi quest");
    public readonly TaxiJob job;
    public readonly CharLife player;
    public readonly CarLife car;

    public Scene()
    {
        new GameObject("NPC asset").AddComponent<NpcAsset>().npcs = new[] { Npc("Anna"), Npc("Boris") };
        new GameObject("Car enter button").AddComponent<CarEnterBtn>();
        player = new GameObject("Player").AddComponent<CharLife>();
        player.gameObject.AddComponent<ThirdPersonUserControl>();
        car = new GameObject("Car").AddComponent<CarLife>();

        quest.SetActive(false);
        quest.AddComponent<BaseQuest>();
        job = quest.AddComponent<TaxiJob>();
        job.positions = new[]
        {
            new TaxiJob.DataPositions { startPosition = Marker("pickup 1", 10, 0), endPosition = Marker("drop-off 1", 10, 20), npcName = "Anna" },
            new TaxiJob.DataPositions { startPosition = Marker("pickup 2", -10, 20), endPosition = Marker("drop-off 2", -10, 0), isRandom = true }
        };
    }

    static NpcTypes Npc(string name)
    {
        var npc = new GameObject(name);
        npc.AddComponent<CharLife>();
        npc.AddComponent<AICharacter>();
        npc.AddComponent<RagdollHelper>();
        npc.AddComponent<ThirdPersonCharacter>();
        return npc.AddComponent<NpcTypes>();
    }

    static GameObject Marker(string name, float x, float z)
    {
        var marker = new GameObject(name);
        marker.transform.position = new Vector3(x, 0, z);
        return marker;
    }
}
