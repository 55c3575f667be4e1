/*
 * Each test builds a fresh Scene, whose constructor replaces the static CarEnterBtn and NpcAsset
 * instances, and records quest results through the static completion callback. A test turns the
 * quest on and may put the player in the car. It then places the car at a set gap from a marker
 * and sends one Update per step, asserting on marker visibility, the passenger and the result.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class TaxiJobTests
{
    readonly Scene scene = new Scene();
    /// <summary>
    /// This stays null until a result arrives, so "no result yet" can be told apart from failure.
    /// </summary>
    bool? result;

    public TaxiJobTests()
    {
        GTAQuestSystem.OnQuestCompleted += state => result = state;
    }

    Transform Passenger
    {
        // Reads the job's private tr_passenger field by reflection; its value moves on as stops
        // advance, so a test must capture it before the stop ends.
        get { return (Transform)typeof(TaxiJob).GetField("tr_passenger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.job); }
    }

    GameObject Pickup(int stop)
    {
        return scene.job.positions[stop].startPosition;
    }

    GameObject DropOff(int stop)
    {
        return scene.job.positions[stop].endPosition;
    }

    bool[] Markers()
    {
        // Gives pickup and drop-off pairs per stop: index 2k is stop k's pickup and 2k+1 is its
        // drop-off.
        return scene.job.positions.SelectMany(stop => new[] { stop.startPosition.activeSelf, stop.endPosition.activeSelf }).ToArray();
    }

    bool Stands(Transform character)
    {
        var body = character.GetComponent<ThirdPersonCharacter>();
        // This is true only when the body is standable and both the body and AI components are
        // enabled.
        return body.isStandable && body.enabled && character.GetComponent<AICharacter>().enabled;
    }

    void Start(bool inCar)
    {
        scene.quest.SetActive(true);
        // The player enters after the quest turns on; the drop-off test enters before, and
        // boarding then differs.
        if (inCar) CarEnterBtn.inst.GetInTheCar(scene.player, scene.car);
    }

    void DriveTo(GameObject marker, float distance)
    {
        // The offset is along x, so distance is the exact gap to the marker; one Update stands for
        // one frame.
        scene.car.transform.position = marker.transform.position + new Vector3(distance, 0, 0);
        scene.quest.SendMessage("Update");
    }

    [Fact]
    public void StartSpawnsTheNamedPassengerAndShowsItsPickup()
    {
        Start(false);
        Assert.Equal("Anna", Passenger.gameObject.name);
        Assert.Equal(Pickup(0).transform.position, Passenger.position);
        Assert.NotNull(Passenger.GetComponent<IndicateObjOnMap>());
        DriveTo(Pickup(0), 0);
        // With the player on foot, reaching the pickup leaves only stop 0's pickup shown.
        Assert.Equal(new[] { true, false, false, false }, Markers());
    }

    [Fact]
    public void EmptyPositionsCompleteAtOnce()
    {
        // An empty stop list reports true as soon as the quest turns on, with no Update needed.
        scene.job.positions = new TaxiJob.DataPositions[0];
        Start(false);
        Assert.True(result);
    }

    [Fact]
    public void PickupWithinFiveUnits()
    {
        Start(true);
        DriveTo(Pickup(0), 5.01f);
        Assert.True(Passenger.gameObject.activeSelf);
        // At 5.01 the passenger keeps waiting; at 4.99 they board, their object hides and drop-off
        // 0 shows.
        DriveTo(Pickup(0), 4.99f);
        Assert.False(Passenger.gameObject.activeSelf);
        Assert.Equal(new[] { false, true, false, false }, Markers());
    }

    [Fact]
    public void NpcEnteringACarChangesNothing()
    {
        Start(false);
        // A CharLife other than the player entering the same car leaves the passenger waiting.
        CarEnterBtn.inst.GetInTheCar(new GameObject("Driver").AddComponent<CharLife>(), scene.car);
        DriveTo(Pickup(0), 0);
        Assert.True(Passenger.gameObject.activeSelf);
    }

    [Fact]
    public void DropOffWithinTwoUnitsThenTheLastStopSucceeds()
    {
        // Already driving when each stop begins, so each passenger boards without getting in.
        CarEnterBtn.inst.GetInTheCar(scene.player, scene.car);
        Start(false);
        DriveTo(Pickup(0), 0);
        Transform dropped = Passenger;
        DriveTo(DropOff(0), 2.01f);
        Assert.False(dropped.gameObject.activeSelf);
        DriveTo(DropOff(0), 1.99f);
        Assert.True(dropped.gameObject.activeSelf);
        // The check compares the 1.5-unit gap between passenger and car to 3 decimal places.
        Assert.Equal(1.5f, (dropped.position - scene.car.transform.position).magnitude, 3);
        Assert.Null(dropped.GetComponent<IndicateObjOnMap>());
        // Passenger now holds stop 1's NPC; that stop is random, so it is either Anna or Boris.
        Assert.Contains(Passenger.gameObject.name, new[] { "Anna", "Boris" });

        DriveTo(Pickup(1), 0);
        DriveTo(DropOff(1), 0);
        Assert.True(result);
        Assert.False(scene.quest.activeSelf);
        // No handler targeting the job may remain in the static callback after completion.
        Assert.DoesNotContain(GTAQuestSystem.OnQuestCompleted.GetInvocationList(), call => call.Target == scene.job);
    }

    [Fact]
    public void PassengerDeathFails()
    {
        Start(false);
        Passenger.GetComponent<CharLife>().CurrentHealth = 0;
        // Nine units is past the 5-unit pickup gap, so the failure comes from health alone.
        DriveTo(Pickup(0), 9);
        Assert.False(result);
    }

    [Fact]
    public void WreckFailsOnlyWithThePassengerAboard()
    {
        Start(true);
        scene.car.CurrentHealth = 0;
        DriveTo(Pickup(0), 9);
        // Nobody is aboard yet, so the wrecked car gives no result; boarding at 0 then fails the
        // quest.
        Assert.Null(result);
        DriveTo(Pickup(0), 0);
        Assert.False(result);
    }

    [Fact]
    public void LeavingTheCarMidRideStartsThePickupOver()
    {
        Start(true);
        DriveTo(Pickup(0), 0);
        CarEnterBtn.inst.GetOutTheCar(scene.player);
        DriveTo(Pickup(0), 0);
        // Leaving the car mid-ride puts the passenger back out and shows the pickup again.
        Assert.True(Passenger.gameObject.activeSelf);
        Assert.Equal(new[] { true, false, false, false }, Markers());
        CarEnterBtn.inst.GetInTheCar(scene.player, scene.car);
        DriveTo(Pickup(0), 0);
        Assert.False(Passenger.gameObject.activeSelf);
    }

    [Fact]
    public void AmbulancePassengerStandsOnceReachedOrPutOutAndIsRemovedAfterDropOff()
    {
        scene.job.ambulance = true;
        Start(true);
        Transform patient = Passenger;
        Assert.False(Stands(patient));
        DriveTo(Pickup(0), 0);
        Assert.True(Stands(patient));
        DriveTo(DropOff(0), 0);
        // The stub's bool operator makes this check that the passenger was destroyed.
        Assert.False(patient.gameObject);

        // Boarding while already driving, the next one stands once put out mid-ride.
        DriveTo(Pickup(1), 0);
        CarEnterBtn.inst.GetOutTheCar(scene.player);
        // Putting the passenger out with GetOutTheCar makes them stand before the drop-off is
        // reached.
        Assert.True(Stands(Passenger));
    }
}
