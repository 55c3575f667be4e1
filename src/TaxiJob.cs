/*
 * Runs a chain of pickup and drop-off stops for a taxi or ambulance quest, one stop per entry of
 * positions. ActiveSubQuest moves to the next entry, spawns the passenger at its start marker and
 * caches the passenger's components. Update then steps through the stages: it waits for a car near
 * the passenger, hides the passenger as picked up, and checks for arrival at the end marker, where
 * the passenger is placed beside the car and the next stop begins. Car enter and exit events from
 * CarEnterBtn switch the tracked car and the stage. The parent BaseQuest fails if the passenger or
 * the car dies, and succeeds once the last entry has been served.
 */
using UnityEngine;
using UnityEngine.Events;
using CarControl;
using UnityStandardAssets.Characters.ThirdPerson;
using System;

public class TaxiJob : MonoBehaviour
{
    [System.Serializable]
    public class DataPositions
    {
        public GameObject startPosition;
        public GameObject endPosition;
        public string npcName;
        /// <summary>
        /// When true SpawnHuman picks a random foot passenger, otherwise it looks up the NPC by
        /// npcName.
        /// </summary>
        public bool isRandom;
    }

    public DataPositions[] positions;

    public enum STAGE_QUEST
    {
        NONE = 0,
        GO_TO_PASSENGER,
        TAKE_PASSENGER
    }

    STAGE_QUEST stageQuest;

    /// <summary>
    /// Starts at -1 so the first NextDataPositions call moves it to entry 0.
    /// </summary>
    int indexPosition = -1;

    CharLife passenger_charLife = null;
    CarLife passenger_Car = null;

    Transform tr_playerCar = null;
    Transform tr_passenger = null;

    AICharacter botAIChar;
    RagdollHelper ragdoll;
    ThirdPersonCharacter botTPC;

    public bool ambulance;

    /// <summary>
    /// Hides every marker and then advances the index; with three entries the calls give 0, 1 and
    /// 2, and the fourth call resets the index to 0 and returns false, which ends the quest.
    /// </summary>
    bool NextDataPositions()
    {
        indexPosition++;

        //off all marks
        foreach (DataPositions v in positions)
        {
            v.startPosition.SetActive(false);
            v.endPosition.SetActive(false);
        }

        if (indexPosition >= positions.Length)
        {
            indexPosition = 0;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Subscribes before starting the first stop, so enter and exit events during the first stop
    /// are not missed.
    /// </summary>
    void OnEnable()
    {
        GTAQuestSystem.OnQuestCompleted += OnQuestComplete;
        CarEnterBtn.inst.OnGetInTheCar.AddListener(OnGetInTheCar);
        CarEnterBtn.inst.OnGetOutTheCar.AddListener(OnGetOutTheCar);

        ActiveSubQuest();
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so enable cycles never stack duplicate
    /// listeners.
    /// </summary>
    void OnDisable()
    {
        GTAQuestSystem.OnQuestCompleted -= OnQuestComplete;
        CarEnterBtn.inst.OnGetInTheCar.RemoveListener(OnGetInTheCar);
        CarEnterBtn.inst.OnGetOutTheCar.RemoveListener(OnGetOutTheCar);
    }

    void Update()
    {
        // Passenger death fails the quest in any stage, and the early return skips the stage logic
        // for this frame.
        if(passenger_charLife.CurrentHealth <= 0)
        {
            transform.GetComponentInParent<BaseQuest>().Completed(false);
            return;
        }

        //drive car to passenger
        if (stageQuest == STAGE_QUEST.NONE)
        {
            // The markers are checked again every frame, so the start marker stays visible and the
            // end marker hidden while the car heads to the passenger.
            if (positions[indexPosition].startPosition.activeSelf == false) positions[indexPosition].startPosition.SetActive(true);

            if (positions[indexPosition].endPosition.activeSelf) positions[indexPosition].endPosition.SetActive(false);

            if (tr_playerCar) // player controll car or Taxi NPC car
            {
                // Pickup happens within 5 units; hiding the passenger stands for it riding in the
                // car.
                if ((tr_passenger.position - tr_playerCar.position).magnitude <= 5)
                {
                    tr_passenger.gameObject.SetActive(false);
                    stageQuest = STAGE_QUEST.TAKE_PASSENGER;
                }
            }
        }

        // go to person player onfoot
        if (stageQuest == STAGE_QUEST.GO_TO_PASSENGER)
        {
            // Following its own position keeps the bot standing still while it waits.
            botAIChar.Follow(botAIChar.transform.position);

            if (positions[indexPosition].startPosition.activeSelf == false) positions[indexPosition].startPosition.SetActive(true);

            if (positions[indexPosition].endPosition.activeSelf) positions[indexPosition].endPosition.SetActive(false);

            if (tr_playerCar && (tr_passenger.position - tr_playerCar.position).magnitude <= 5)
            {
                tr_passenger.gameObject.SetActive(false);
                stageQuest = STAGE_QUEST.TAKE_PASSENGER;

                // Undoes the lying pose set in ActiveSubQuest, so the passenger can walk once it
                // is dropped off.
                if (ambulance)
                {
                    botAIChar.enabled = true;
                    botTPC.enabled = true;
                    botTPC.SetIsStandable(true);
                }
            }
        }

        // take passenger to target
        if (stageQuest == STAGE_QUEST.TAKE_PASSENGER)
        {
            if (positions[indexPosition].startPosition.activeSelf) positions[indexPosition].startPosition.SetActive(false);

            if (positions[indexPosition].endPosition.activeSelf == false) positions[indexPosition].endPosition.SetActive(true);

            // Losing the car during the ride fails the quest.
            if (passenger_Car.CurrentHealth <= 0)
            {
                transform.GetComponentInParent<BaseQuest>().Completed(false);
                return;
            }

            // Drop-off needs the car within 2 units of the end marker.
            if ((positions[indexPosition].endPosition.transform.position - tr_playerCar.position).magnitude <= 2)
            {
                GetOutPassenger();

                IndicateObjOnMap indic = tr_passenger.GetComponent<IndicateObjOnMap>();

                // Without an indicator component the passenger is left as is; with one, an
                // ambulance passenger is also destroyed.
                if (indic)
                {
                    indic.enabled = false;
                    DestroyImmediate(indic);

                    if(ambulance) Destroy(tr_passenger.gameObject);
                }

                // Starts the next stop, which also sets the stage back to NONE.
                ActiveSubQuest();
            }
        }
    }

    //this uses for next steap in the quest
    void ActiveSubQuest()
    {
        stageQuest = STAGE_QUEST.NONE;

        if (!NextDataPositions())
        {
            transform.GetComponentInParent<BaseQuest>().Completed(true);
            return;
        }

        GameObject passenger = SpawnHuman(positions[indexPosition]);
        passenger.AddComponent<IndicateObjOnMap>();

        passenger_charLife = passenger.GetComponent<CharLife>();
        tr_passenger = passenger.transform;

        botAIChar = passenger.GetComponent<AICharacter>();
        ragdoll = passenger.GetComponent<RagdollHelper>();
        botTPC = passenger.GetComponent<ThirdPersonCharacter>();

        // Null while the player is on foot; the pickup checks then wait until OnGetInTheCar sets
        // the car.
        tr_playerCar = CarEnterBtn.inst.GetTargetCar();

        if(tr_playerCar) passenger_Car = tr_playerCar.GetComponent<CarLife>();

        // An ambulance passenger starts lying down, with its AI and movement controller off.
        if (ambulance)
        {
            botTPC.SetIsStandable(false);
            botAIChar.enabled = false;
            botTPC.enabled = false;
        }
    }

    void GetOutPassenger()
    {
        Vector3 pos = tr_playerCar.position;
        // Range on ints gives 0 to 99; only 51 to 99 (49 values) choose +1, so -1 is slightly more
        // likely.
        float d = UnityEngine.Random.Range(0, 100) > 50 ? 1 : -1;

        // Places the passenger 1.5 units to the car's right or left.
        tr_passenger.transform.position = new Ray(pos, tr_playerCar.right).GetPoint(1.5f * d);
        tr_passenger.gameObject.SetActive(true);
    }

    void OnGetInTheCar(CharLife charLife, CarLife carLife)
    {
        // Only a driver with ThirdPersonUserControl counts as the player; NPC drivers are ignored.
        bool isPlayerDriver = charLife.GetComponent<ThirdPersonUserControl>() != null;
        if (isPlayerDriver)
        {
            passenger_Car = carLife;
            tr_playerCar = carLife.transform;
            stageQuest = STAGE_QUEST.GO_TO_PASSENGER;
        }
    }

    void OnGetOutTheCar(CharLife charLife, CarLife carLife)
    {
        bool isPlayerDriver = charLife.GetComponent<ThirdPersonUserControl>() != null;
        if (isPlayerDriver)
        {
            // Leaving the car mid-ride drops the passenger beside it and returns to
            // GO_TO_PASSENGER, so driving back within 5 units picks them up again.
            if(stageQuest == STAGE_QUEST.TAKE_PASSENGER)
            {
                GetOutPassenger();
                stageQuest = STAGE_QUEST.GO_TO_PASSENGER;

                if (ambulance)
                {
                    botTPC.SetIsStandable(true);
                    botAIChar.enabled = true;
                    botTPC.enabled = true;
                }
            }

            // With no car tracked, every stage's distance check is skipped until the player gets
            // back into a car.
            passenger_Car = null;
            tr_playerCar = null;
        }
    }

    /// <summary>
    /// Спавним npc, нашего пассажира: если isRandom, то спавним случайного NPC, иначе конкретного NPC по npcName
    /// </summary>
    GameObject SpawnHuman(DataPositions stop)
    {
        GameObject npc = null;

        // get random npc
        if (stop.isRandom)
        {
            npc = NpcAsset.Instance.GetRandomNpc(NpcTypes.NpcType.footPassangers).gameObject;
        }
        else
        {
            npc = NpcAsset.Instance.GetExactNpc(stop.npcName).gameObject;
        }

        // The spawned copy is placed at the stop's start marker.
        var passenger = Instantiate(npc);
        passenger.transform.position = stop.startPosition.transform.position;

        return passenger;
    }

    void OnQuestComplete(bool state)
    {
        if (state)
        {

        }
    }

}
