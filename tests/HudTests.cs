/*
 * Drives the HUD's pause and quit overlays through typed input steps on a started BlockCity game.
 * The P key toggles a pause that sets Time.timeScale to zero, and Escape opens a QUIT GAME prompt
 * that keys or a mouse click answer. Each test checks what was drawn through Drew and reads
 * Engine.quitRequested rather than letting the process exit.
 */
using UnityEngine;
using Xunit;

public class HudTests : World
{
    [Fact]
    public void PauseShowsPauseAndFreezesTime()
    {
        Player player = Play();
        Step("1 P");
        Assert.True(Drew("PAUSE"));
        Assert.False(Drew("0"));
        Assert.Equal(0f, Time.timeScale);
        float t = Time.time;
        // Fifty paused steps of held Vertical input leave Time.time and the position unchanged, so
        // paused frames neither advance the clock nor move the player.
        Step("50 Vertical=1");
        Assert.Equal(t, Time.time);
        Assert.Equal(Vector3.zero, player.transform.position);
        Step("1 P");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Drew("0"));
    }

    [Fact]
    public void TheTruckHintFoundBeforeItShowsStaysHidden()
    {
        Play();
        Step("70 Vertical=1");
        Step("1 E");
        // Seventy steps forward reach the van and E opens it before the hint is due, so 700
        // further steps never draw it.
        Step("700");
        Assert.False(Drew("Find the police truck to upgrade your weapon.\nLook for the blue lights!"));
    }

    [Fact]
    public void EscapeAsksToQuitKeysChooseNoAndYesQuits()
    {
        Play();
        Step("1 Escape");
        Assert.True(Drew("QUIT GAME") && Drew("YES") && Drew("NO"));
        Step("1 Vertical=1");
        Step("1 Return");
        // YES is the entry lit when the prompt opens, since Escape then Return quits below;
        // Vertical=1 moved the choice to NO.
        Assert.False(Engine.quitRequested);
        Assert.True(Drew("0"));

        Step("1 Escape");
        Step("1 Return");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void TheMouseOverAnEntryChoosesIt()
    {
        Play();
        Step("1 Escape");
        // At x=512, y=352 lies over NO and y=368 over YES, so the first click only closes the
        // prompt and restores timeScale 1.
        Step("1 mouse=512,352");
        Step("1 Mouse0");
        Assert.False(Engine.quitRequested);
        Assert.Equal(1f, Time.timeScale);
        Step("1 Escape");
        Step("1 mouse=512,368");
        Step("1 Mouse0");
        Assert.True(Engine.quitRequested);
    }
}
