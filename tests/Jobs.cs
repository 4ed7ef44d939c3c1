using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight;
using TamaYoke;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job from the start, as the plug-in stand-in starts App and reads typed commands.
public class Jobs
{
    readonly App app = new App();
    readonly Plugin plugin;
    readonly StringWriter printed = new StringWriter();

    public Jobs()
    {
        Console.SetOut(printed);
        plugin = new Plugin(app);
    }

    string Do(params string[] commands)
    {
        foreach (var c in commands) plugin.Do(c);
        var page = new StringWriter();
        Console.SetOut(page);
        plugin.Do("show");
        Console.SetOut(printed);
        return page.ToString();
    }

    // Stands still at the right edge, where every aimed bullet comes from the left and reaches the centre.
    string LoseRound()
    {
        Do("click label2", "move 511 280");
        for (int i = 0; i < 40; i++) if (Do("wait 0.25").Contains("Gameover")) return Do();
        throw new Exception("no Gameover");
    }

    [Fact]
    public void StartOpensTitle()
    {
        var page = Do();
        Assert.StartsWith("Behind\n  Title", page);
        Assert.Contains("label1 \"TamaYoke\"", page);
        Assert.Contains("label2 \"Start\"", page);
    }

    [Fact]
    public void StartOpensGameWithReady()
    {
        var page = Do("click label2");
        Assert.Contains("  Ingame", page);
        Assert.Contains("ready_text (220,200) \"Ready\"\n", page);
    }

    [Fact]
    public void PlayerStepsTowardMouseAndSnaps()
    {
        Assert.Contains("Image (260,264)", Do("click label2", "move 300 280", "wait 0.0167"));
        Assert.Contains("Image (280,264)", Do("wait 0.0167"));
        Assert.Contains("Image (284,264)", Do("wait 0.0167"));
    }

    [Fact]
    public void IngameScoresAndFiresAfterReady()
    {
        var page = Do("click label2", "wait 2");
        Assert.Contains("score_text (64,8) \"0\"", page);
        Assert.Contains("\"Ready\"\n", page);
        page = Do("wait 1.1");
        Assert.Contains("score_text (64,8) \"10\"", page);
        Assert.Contains("\"Ready\" hidden", page);
        Assert.Equal(3, page.Split("Image (").Length - 1);
    }

    [Fact]
    public void AimedBulletEndsRoundOnGameover()
    {
        Assert.Contains("Game Over", LoseRound());
    }

    [Fact]
    public void GameoverShowsScoreThenLeaves()
    {
        var page = LoseRound();
        Assert.DoesNotContain("スコア", page);
        Assert.Matches("textBlock1 \"スコア　[1-9][0-9]*点\"", Do("wait 0.5"));
        Assert.Contains("  Title", Do("wait 4"));
    }

    [Fact]
    public void UnhandledErrorIsReportedAndGameGoesOn()
    {
        var failed = false;
        CompositionTarget.Rendering += (s, e) => { if (!failed) { failed = true; throw new InvalidOperationException("boom"); } };
        var page = Do("wait 0.0167", "click label2");
        Assert.Contains("throw new Error(\"Unhandled Error in Silverlight Application boom", printed.ToString());
        Assert.Contains("Ingame", page);
    }
}

// The rules the jobs rest on.
public class Rules
{
    static object Field(object o, string name, object value = null)
    {
        var f = o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        if (value != null) f.SetValue(o, value);
        return f.GetValue(o);
    }

    [Fact]
    public void PlayerSnapsOnlyWithinTenOnBothAxes()
    {
        var player = new Player(new Canvas());
        player.update(new Point(265, 271));
        Assert.Equal(new Point(265, 271), player.positon);
        player.update(new Point(283, 271));
        Assert.Equal(new Point(285, 271), player.positon);
    }

    [Fact]
    public void BulletLeavesBelowTheScreen()
    {
        var bullet = new TamaYoke.Bullet(new Canvas(), new Point(256, 1e9), 4);
        for (int i = 0; i < 120; i++) bullet.update();
        Assert.False(bullet.delete);
        bullet.update();
        Assert.True(bullet.delete);
    }

    [Fact]
    public void SpawnGapFloorsAtFourAndEasesEachMinute()
    {
        var ingame = new Ingame();
        Field(ingame, "interval", 5);
        Field(ingame, "time", 240);
        ingame.update();
        Assert.Equal(4, Field(ingame, "interval"));
        Field(ingame, "time", 360);
        ingame.update();
        Assert.Equal(4, Field(ingame, "interval"));
        Field(ingame, "time", 3600);
        ingame.update();
        Assert.Equal(15, Field(ingame, "interval"));
        Assert.Equal(4 + 0.75 - 6, Field(ingame, "bullet_speed"));
    }
}
