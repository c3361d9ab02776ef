/*
 * Drives the track scene and checks the world effects: day cycle skies and lights, skid marks with
 * smoke and sound, clicks denting the car mesh, hard hits breaking objects, recolouring, the debug
 * readout and the snowman message. Most tests set a field or call a method directly, then wait
 * briefly so the scene's own updates act on it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void DayAndNightTurnTheSunTheSkyAndTheLights()
    {
        var game = Game.Driving();
        var day = Object.FindObjectOfType<DayAndNightControl>();
        var skybox = Camera.main.GetComponent<Skybox>();
        // Times as fractions of a day: 0.2 is Morning, 0.5 Noon, 0.65 Evening, 0.75 Sunset and 0.9
        // Night, each with its own sky material.
        var states = new[] { (0.2f, "Morning", day.morningsky), (0.5f, "Noon", day.daysky), (0.65f, "Evening", day.eveningsky), (0.75f, "Sunset", day.sunsetsky), (0.9f, "Night", day.nightsky) };
        foreach (var (time, state, sky) in states)
        {
            day.currentTime = time;
            game.Do("wait 0.02");
            Assert.Equal(state, day.DayState);
            Assert.Same(sky, skybox.material);
        }
        // Left at 0.9, night: sun off, grey ambient light, and after 1.5 s the car lights, street
        // light and lighthouse shade are on.
        Assert.Equal(0f, day.directionalLight.intensity);
        Assert.Equal(new Color(0.1f, 0.1f, 0.1f, 1f), RenderSettings.ambientLight);
        game.Do("wait 1.5");
        Assert.True(Game.Car.lights.All(l => l.enabled) && GameObject.Find("StreetLight").GetComponent<Light>().enabled);
        Assert.NotNull(GameObject.Find("LighthouseShade"));

        // Back at noon the sun is at full strength, and within 1.5 s every one of those lights is
        // off and the shade is gone.
        day.currentTime = 0.5f;
        game.Do("wait 1.5");
        Assert.Equal(1f, day.directionalLight.intensity);
        Assert.False(Game.Car.lights.Any(l => l.enabled) || GameObject.Find("StreetLight").GetComponent<Light>().enabled);
        Assert.Null(GameObject.Find("LighthouseShade"));

        day.currentTime = 0.1f;
        // QuickLightCheck applies the lights at once, with no wait; 0.1 counts as dark.
        day.QuickLightCheck();
        Assert.True(GameObject.Find("StreetLight").GetComponent<Light>().enabled && GameObject.Find("LighthouseShade") != null);
    }

    [Fact]
    public void ASkiddingWheelLeavesJoinedMarksSmokesAndSounds()
    {
        var game = Game.Driving();
        var wheel = Game.Car.axleInfos[1].leftWheel;
        var marks = Object.FindObjectOfType<Skidmarks>().Marks;
        var hit = new WheelHit { collider = GameObject.Find("Road").GetComponent<Collider>(), forwardSlip = 1, normal = Vector3.up };
        wheel.contact = hit;
        game.Do("wait 0.2");
        // Marks join into strips: the first has LastIndex -1 and each later one points at the one
        // before, mark 1 at 0, mark 2 at 1.
        Assert.Equal(-1, marks[0].LastIndex);
        Assert.Equal(Enumerable.Range(0, marks.Count - 1), marks.Skip(1).Select(m => m.LastIndex));
        Assert.True(wheel.GetComponentInChildren<ParticleSystem>().isPlaying && wheel.GetComponent<AudioSource>().isPlaying);

        hit.forwardSlip = 0;
        wheel.contact = hit;
        game.Do("wait 0.1");
        Assert.False(wheel.GetComponentInChildren<ParticleSystem>().isPlaying || wheel.GetComponent<AudioSource>().isPlaying);

        hit.collider = GameObject.Find("Ground").GetComponent<Collider>();
        hit.sidewaysSlip = 1;
        wheel.contact = hit;
        int count = marks.Count;
        game.Do("wait 0.1");
        // Ground, even sliding sideways, starts a new strip at -1, sets forward stiffness to 0.5
        // and gives no smoke.
        Assert.Equal(-1, marks[count].LastIndex);
        Assert.Equal(0.5f, wheel.forwardFriction.stiffness);
        Assert.False(wheel.GetComponentInChildren<ParticleSystem>().isPlaying);

        // Airborne on the return path, where nothing else sets the brakes, the brake grows.
        game.Do("key R");
        wheel.contact = null;
        float brake = wheel.brakeTorque;
        count = marks.Count;
        // With no contact, 0.05 s adds exactly 300 to the brake torque and no marks.
        game.Do("wait 0.05");
        Assert.Equal(brake + 300, wheel.brakeTorque);
        Assert.Equal(count, marks.Count);
    }

    [Fact]
    public void AClickOnACarDentsItInwardUntilAVertexIsMoreThanAFifthOfAUnitFromRest()
    {
        var game = Game.Driving();
        var deformer = Game.Car.GetComponentInChildren<MeshDeformer>();
        var mesh = deformer.GetComponent<MeshFilter>().mesh;
        var rest = mesh.vertices;
        deformer.enabled = false;
        game.Do("click");
        Assert.Equal(rest, mesh.vertices);
        deformer.enabled = true;
        game.Do("click");
        var dented = mesh.vertices;
        // An enabled deformer pushes vertices 5 and 8 forward in z and leaves vertex 2 where it
        // was.
        Assert.True(dented[8].z > rest[8].z && dented[5].z > rest[5].z);
        Assert.Equal(rest[2], dented[2]);
        // Each vertex within 0.2 of rest moves with the next click, even past 0.2; then no more.
        var near = new[] { 0, 1, 4, 5, 8 };
        Assert.All(near, i => Assert.InRange((dented[i] - rest[i]).magnitude, 0.01f, 0.2f));
        game.Do("click");
        dented = mesh.vertices;
        Assert.All(near, i => Assert.True((dented[i] - rest[i]).magnitude > 0.2f));
        game.Do("click");
        // Once every near vertex is past 0.2 from rest, a further click changes nothing.
        Assert.Equal(dented, mesh.vertices);
    }

    [Fact]
    public void AHardHitBreaksAnObjectAndLeavesItsBrokenCopy()
    {
        var game = Game.Driving();
        var position = GameObject.Find("Fence").transform.position;
        // A hit at speed 5 leaves the fence; at 20 it is replaced by FenceBroken at the same
        // position.
        game.Do("speed 5", "touch Fence");
        Assert.NotNull(GameObject.Find("Fence"));
        game.Do("speed 20", "touch Fence");
        Assert.Null(GameObject.Find("Fence"));
        Assert.Equal(position, GameObject.Find("FenceBroken(Clone)").transform.position);
    }

    [Fact]
    public void RecolouringPaintsTheRedPixelsOfACopyAndTheBodyMaterials()
    {
        var game = Game.Driving();
        var colour = Game.Car.GetComponent<changeColour>();
        var renderer = colour.GetComponent<Renderer>();
        var texture = (Texture2D)renderer.material.mainTexture;
        // Mip 0 gets pure red, red at 0.9, pure red and green, four pixels each; mip 1 gets a pale
        // red (0.95, 0.5, 0.5).
        texture.SetPixels(new[] { Color.red, new Color(0.9f, 0, 0), Color.red, Color.green }.SelectMany(c => Enumerable.Repeat(c, 4)).ToArray(), 0);
        texture.SetPixels(new[] { new Color(0.95f, 0.5f, 0.5f) }.SelectMany(c => Enumerable.Repeat(c, 4)).ToArray(), 1);
        colour.textureColour(Color.blue);
        var copy = (Texture2D)renderer.material.mainTexture;
        Assert.NotSame(texture, copy);
        // On mip 0 only the pure red becomes blue, while every mip 1 pixel turns blue; the
        // original texture stays red.
        Assert.Equal(new[] { Color.blue, new Color(0.9f, 0, 0), Color.blue, Color.green }, copy.GetPixels(0).Where((c, i) => i % 4 == 0));
        Assert.All(copy.GetPixels(1), c => Assert.Equal(Color.blue, c));
        Assert.Equal(Color.red, texture.GetPixels(0)[0]);

        // A second recolour destroys the first copy, never the shared texture.
        colour.textureColour(Color.blue);
        // Destroy takes effect after the current frame's updates, so a short wait is needed before
        // the destroyed copy compares equal to null.
        game.Do("wait 0.1");
        Assert.True(copy == null && texture != null);

        colour.carColour(Color.cyan);
        var materials = colour.changecolourobjects[0].GetComponent<Renderer>().materials;
        Assert.Equal(Color.cyan, materials[0].color);
        Assert.Equal(Color.white, materials[1].color);
    }

    [Fact]
    public void DebugInfoCountsFramesAndShowsThePingOnlyWhileConnected()
    {
        var game = Game.Driving();
        // With a round trip of 35 set, the readout shows 60 frames a second and a 35 MS ping;
        // disconnecting removes the ping line.
        PhotonNetwork.networkingPeer.RoundTripTime = 35;
        var screen = game.Do("wait 2");
        Assert.Contains("TxtFps: 60", screen);
        Assert.Contains("TxtPing: 35 MS", screen);
        PhotonNetwork.Disconnect();
        Assert.DoesNotContain("TxtPing", game.Do("wait 1"));
    }

    [Fact]
    public void EverySnowmanKilledShowsTheSnowmanKillerMessageForTenSeconds()
    {
        var game = Game.Driving();
        var manager = Object.FindObjectOfType<GameManager>();
        // One kill shows nothing; after the second the message appears in the next 9.9 s and is
        // gone 0.2 s later.
        manager.SnowManKilled();
        Assert.DoesNotContain("SNOWMAN", game.Do("wait 0.1"));
        manager.SnowManKilled();
        Assert.Contains("gui: SNOWMAN KILLER", game.Do("wait 9.9"));
        Assert.DoesNotContain("SNOWMAN", game.Do("wait 0.2"));
    }
}
