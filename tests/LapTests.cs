/*
 * Drives laps and races through Game.Do command strings (checkpoint touches, keys, waits) and
 * checks the car's lap fields, the text Do returns and the Photon player properties. Lap runs
 * checkpoints 1 to 3 and back to 0, so callers touch checkpoint 0 first to start timing. Sync
 * carries one car's PhotonView state into another by writing and then reading a PhotonStream, with
 * no network send.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LapTests
{
    static GameManager Manager { get { return Object.FindObjectOfType<GameManager>(); } }

    static string Lap(Game game, float seconds)
    {
        // The lap comes out about 0.1 s above the wait: a wait of 20 gives a lastlap of 20.1,
        // checked to one decimal.
        return game.Do("touch Checkpoint1", "touch Checkpoint2", "wait " + seconds, "touch Checkpoint3", "touch Checkpoint0");
    }

    [Fact]
    public void CheckpointsInOrderTimeTheLapsOnTheDashboardAndTheBoards()
    {
        var game = Game.Driving();
        var car = Game.Car;
        // Checkpoint 2 before 0 starts nothing, 0 starts timing, and the next 2 skips checkpoint
        // 1, so lastCheckpoint stays 0.
        game.Do("touch Checkpoint2", "touch Checkpoint0", "touch Checkpoint2");
        Assert.True(car.starttiming);
        Assert.Equal(0, car.lastCheckpoint);
        var screen = Lap(game, 20);
        Assert.Equal(20.1, car.lastlap, 1);
        Assert.Contains("gui: last lap = 00:20:", screen);
        Assert.Contains("gui: laps done = 1", screen);
        // No average after one lap; after laps of about 20.1, 10.1 and 30.1 it is 20.1, shown as
        // 00:20.
        Assert.DoesNotContain("average lap", screen);
        Lap(game, 10);
        screen = Lap(game, 30);
        Assert.Equal(10.1, car.bestlap, 1);
        Assert.Equal((car.laptimes[0] + car.laptimes[1] + car.laptimes[2]) / 3, car.avglap, 3);
        Assert.Contains("gui: best lap = 00:10:", screen);
        Assert.Contains("gui: average lap = 00:20:", screen);
        // The best lap also goes to the other players as the bestlap custom property.
        Assert.Equal(car.bestlap, PhotonNetwork.player.CustomProperties["bestlap"]);

        // G opens the boards: the player leads one with the 30 s lap and another with the 10 s
        // best.
        screen = game.Do("key G", "wait 3");
        Assert.Contains("gui: CURRENT FASTEST", screen);
        Assert.Contains("gui: 1. ** Ann = 00:30:", screen);
        Assert.Contains("gui: 1. ** Ann = 00:10:", screen);
        Assert.Contains("gui: AVG LAST 3 LAPS", screen);
    }

    [Fact]
    public void TwoLocalPlayersOfOneNameBothGetALineOnTheBoards()
    {
        var game = Game.Driving("Ann", true);
        // The second local player gets the same name as the first, and a van.
        game.Do("click Name2Input", "type Ann", "click SetName2", "click Car2Van", "wait 0.1");
        var second = Game.Car2;
        game.Do("touch Checkpoint0");
        Lap(game, 5);
        game.Do("touch2 Checkpoint0", "touch2 Checkpoint1", "touch2 Checkpoint2", "wait 2", "touch2 Checkpoint3", "touch2 Checkpoint0");
        // Both local players share one Photon player, so the second one's lap goes out under
        // p2lastlap.
        Assert.Equal(second.lastlap, PhotonNetwork.player.CustomProperties["p2lastlap"]);
        var screen = game.Do("key G", "wait 3.1");
        // Equal names are told apart by the second car's PhotonView id in brackets; its 2 s lap
        // ranks above the 5 s one.
        Assert.Contains("gui: 1. ** Ann (" + second.photonView.viewID + ") = 00:02:", screen);
        Assert.Contains("gui: 2. ** Ann = 00:05:", screen);
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void AOneLapRaceAloneStartsAtOnceFromTheGridAndNamesTheWinner()
    {
        var game = Game.Driving();
        var car = Game.Car;
        var screen = game.Do("key Alpha1");
        Assert.Contains("gui: CHALLENGE ACCEPTED", screen);
        Assert.Contains("gui: 1 lap Race will begin in 12s", screen);
        game.Do("wait 3.5");
        // By 3.5 s the car sits on the first grid slot in GridReset, and racing starts at about 12
        // s.
        Assert.Equal(GameObject.Find("GridSlot1").transform.position, car.transform.position);
        Assert.Equal(PlayerStates.GridReset, car.playerstate);
        Assert.Contains("gui: GO!  GO!  GO!  GO!  GO!", game.Do("wait 8.6"));
        Assert.Equal(PlayerStates.Race, car.playerstate);
        Assert.Contains("gui: RACE CHECKPOINT LEADERS", game.Do("key G", "wait 3"));
        game.Do("touch Checkpoint0");
        Assert.InRange(car.lastCheckpointTime, Manager.startModeTime, PhotonNetwork.time);
        Lap(game, 5);
        // The winner is named within 2 s of the finish, in capitals, and the mode is back to
        // Driving.
        Assert.Contains("gui: The '1 Lap Race' winner is ANN", game.Do("wait 2"));
        Assert.Equal(GameManager.GameMode.Driving, Manager.currentMode);
        Assert.DoesNotContain("winner", game.Do("wait 10.1"));
    }

    [Fact]
    public void TwoCarsVoteWithYAndARaceNotFinishedExpires()
    {
        var game = Game.Driving("Ann", true);
        game.Do("click Car2Van", "wait 1.1");
        // A challenge as another player's request reaches the master client.
        Manager.photonView.RPC("requestNewMode", PhotonTargets.MasterClient, GameManager.GameMode.Race, "Bob", 2);
        var screen = game.Do("wait 0.1");
        Assert.Contains("gui: Bob has challenged everyone to a 2 lap Race", screen);
        Assert.Contains("gui: Press Y to accept challenge!", screen);
        // After a challenge from elsewhere, Y shows 11 s left rather than the 12 s of a race
        // started by one's own key.
        Assert.Contains("gui: 2 lap Race will begin in 11s", game.Do("key Y"));
        Assert.All(Object.FindObjectsOfType<cardrive>(), c => Assert.Equal(PlayerStates.GridReset, c.playerstate));
        // A late vote from a lagging client starts no race again.
        var start = Manager.startModeTime;
        Manager.photonView.RPC("submitVote", PhotonTargets.MasterClient);
        Assert.Equal(start, Manager.startModeTime);
        Assert.Contains("gui: The game mode has expired, back to driving!", game.Do("wait 312.1"));
        Assert.Equal(GameManager.GameMode.Driving, Manager.currentMode);
    }

    [Fact]
    public void InSplitScreenKeyTwoVotesForBothPlayersAndTheTwoLapRaceStarts()
    {
        var game = Game.Driving("Ann", true);
        game.Do("click Car2Van", "wait 1.1");
        // Alpha2 votes for both local players, so the race starts its 12 s countdown and both cars
        // go to the grid.
        Assert.Contains("gui: 2 lap Race will begin in 12s", game.Do("key Alpha2"));
        Assert.All(Object.FindObjectsOfType<cardrive>(), c => Assert.Equal(PlayerStates.GridReset, c.playerstate));
    }

    [Fact]
    public void TheStreamCarriesACarsStateToItsRemoteCopy()
    {
        var game = Game.Driving();
        var car = Game.Car;
        var physics = car.GetComponent<CarPhysics>();
        var prefab = PhotonNetwork.PrefabCache["FRCar"];
        // An owner id of another player makes the instance a copy owned by someone else; putting 0
        // back keeps the cached prefab unchanged.
        prefab.GetComponent<PhotonView>().ownerId = PhotonNetwork.AddPlayer("Bob").ID;
        var copy = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<cardrive>();
        prefab.GetComponent<PhotonView>().ownerId = 0;
        game.Do("wait 0.02");
        var copyPhysics = copy.GetComponent<CarPhysics>();

        physics.handbrake = true;
        physics.turnInput = 0.5f;
        car.horny = true;
        car.CarLights(true);
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        physics.posVelocity = new Vector3(0, 0, 3);
        Sync(car, copy);
        Assert.True(copyPhysics.handbrake && copy.horny && copy.LightsAreOn);
        Assert.Equal(0f, copyPhysics.accelInput);
        Assert.Equal(0.5f, copyPhysics.turnInput);
        Assert.Equal(car.transform.position, copy.transform.position);
        Assert.Equal(new Vector3(0, 0, 3), copy.GetComponent<Rigidbody>().velocity);

        // The first sync put the copy exactly on the car; after an offset of 0.3 in x and 5
        // degrees, one sync closes only part of the gap, to 0.28 and about 4.98.
        copy.transform.position = car.transform.position + new Vector3(0.3f, 0, 0);
        copy.transform.rotation = car.transform.rotation * Quaternion.Euler(0, 5, 0);
        Sync(car, copy);
        Assert.Equal(0.28f, (copy.transform.position - car.transform.position).x, 3);
        Assert.Equal(4.98f, Quaternion.Angle(car.transform.rotation, copy.transform.rotation), 1);

        // A reset on the owner arrives as the Reset state with a kinematic body.
        car.GetComponent<CarPhysics>().PrepareToResetCar();
        Sync(car, copy);
        Assert.Equal(PlayerStates.Reset, copy.playerstate);
        Assert.True(copy.GetComponent<Rigidbody>().isKinematic);

        var manager = Manager;
        // Written as Race at 123, overwritten locally with Driving, then read back: the stream
        // restores both mode and start time.
        manager.currentMode = GameManager.GameMode.Race;
        manager.startModeTime = 123;
        var stream = new PhotonStream(true, null);
        manager.photonView.SerializeView(stream, new PhotonMessageInfo());
        manager.currentMode = GameManager.GameMode.Driving;
        manager.photonView.SerializeView(new PhotonStream(false, stream.ToArray()), new PhotonMessageInfo());
        Assert.Equal(GameManager.GameMode.Race, manager.currentMode);
        Assert.Equal(123, manager.startModeTime);
    }

    /// <summary>
    /// Writes the source view into a writing stream, then reads those bytes into the target view,
    /// each time with an empty PhotonMessageInfo.
    /// </summary>
    static void Sync(cardrive from, cardrive to)
    {
        var stream = new PhotonStream(true, null);
        from.photonView.SerializeView(stream, new PhotonMessageInfo());
        to.photonView.SerializeView(new PhotonStream(false, stream.ToArray()), new PhotonMessageInfo());
    }
}
