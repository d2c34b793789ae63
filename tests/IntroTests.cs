/*
 * Checks the Intro scene. Its logo fades in over about one second and the scene then hands over to
 * BlockCity, and a mouse click cuts that wait short. The failure message counts 25 steps as 0.5 s,
 * which makes one step 0.02 s.
 */
using UnityEngine;
using Xunit;

public class IntroTests : World
{
    [Fact]
    public void LogoFadesInThenBlockCityLoadsAfterFiveSeconds()
    {
        Engine.LoadScene("Intro");
        Step("25");
        float half = Engine.drawn.Find(d => d.texture == "logo").alpha;
        Step("25");
        Assert.True(half > 0.3f && half < 0.7f, "alpha after 0.5 s: " + half);
        Assert.True(Engine.drawn.Find(d => d.texture == "logo").alpha > 0.9f);
        // After 250 steps (5 s) the scene is still Intro, and by 310 steps it is BlockCity.
        Step("200");
        Assert.Equal("Intro", Application.loadedLevelName);
        Step("60");
        Assert.Equal("BlockCity", Application.loadedLevelName);
    }

    [Fact]
    public void AClickSkipsTheLogo()
    {
        Engine.LoadScene("Intro");
        // Mouse0 is held for 5 steps, and BlockCity is loaded by step 60, long before the
        // unclicked 250.
        Step("5 Mouse0");
        Step("55");
        Assert.Equal("BlockCity", Application.loadedLevelName);
    }
}
