/*
 * Starts a game through to driving and checks the speedometer text appears while World.Errors
 * stays empty.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameStartsAtTheSplashAndReachesTheTrack()
    {
        var game = Game.Driving();
        Assert.Contains("gui: SPEEDO", game.Show());
        Assert.Empty(World.Errors);
    }
}
