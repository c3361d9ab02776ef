using UnityEngine;

public partial class RandomMatchMaker
{
    private GameObject _player2Car;

    /// <summary>
    /// Puts the session's car on a spawn point, named and coloured, with the camera rig on it.
    /// </summary>
    public void SpawnPlayer()
    {
        SpawnCar(_session.CarType, playerName, camrig, false);
    }

    /// <summary>
    /// The split-screen second player's car, in place of that player's earlier one.
    /// </summary>
    public void SpawnPlayer2()
    {
        if (_player2Car != null)
        {
            PhotonNetwork.Destroy(_player2Car);
        }
        _player2Car = SpawnCar(car2Type, player2Name, p2camrig, true);
        _player2Car.GetComponent<CarInput>().keyboard = false;
    }

    GameObject SpawnCar(string carType, string name, GameObject rig, bool player2)
    {
        GameObject[] spawns = GameObject.FindGameObjectsWithTag("Respawn");
        Spawn = Random.Range(0, spawns.Length);
        spawnLoc = spawns[Spawn].transform.position;
        spawnRot = spawns[Spawn].transform.rotation;
        GameObject car = PhotonNetwork.Instantiate(carType, spawnLoc, spawnRot, 0);
        cardrive drive = car.GetComponent<cardrive>();
        drive.PlayerName = name;
        drive.CarColor = _session.CarColor;
        drive.Player2 = player2;
        rig.transform.SetParent(car.transform, false);
        return car;
    }
}
