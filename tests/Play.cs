using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Silverlight;
using SilverlightApplication9;
using TamaYoke;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game from the start, as the plug-in stand-in starts App and reads typed commands.
public class Play
{
    readonly App app = new App();
    readonly Plugin plugin;
    /// <summary>
    /// This holds everything the game writes to the console, such as messages and script calls,
    /// from the start of the test. Do captures show output separately so the two never mix.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    public Play()
    {
        Console.SetOut(printed);
        plugin = new Plugin(app);
    }

    /// <summary>
    /// It runs the commands, then returns one fresh show listing. With no commands it just shows
    /// the page.
    /// </summary>
    string Do(params string[] commands)
    {
        foreach (var c in commands) plugin.Do(c);
        var page = new StringWriter();
        Console.SetOut(page);
        plugin.Do("show");
        Console.SetOut(printed);
        return page.ToString();
    }

    string WaitFor(string text)
    {
        // It checks up to 40 steps of 0.25 s, that is 10 s of game time, looking at both the tree
        // and printed. Because printed is cumulative, text printed before the call matches too.
        for (int i = 0; i < 40; i++) if ((Do("wait 0.25") + printed).Contains(text)) return Do();
        throw new Exception("no " + text);
    }

    // Stands still at the right edge, where every aimed bullet comes from the left and reaches the centre.
    string LoseRound()
    {
        Do("click label2", "move 511 280");
        return WaitFor("Gameover");
    }

    string ReachScore()
    {
        LoseRound();
        // Gameover plus 4.1 s is enough to reach the Score page, as GameoverShowsScoreThenLeaves
        // finds it by 0.5 + 3.6 s.
        return Do("wait 4.1");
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
        Assert.Contains("Image (240,264)", page);
    }

    [Fact]
    public void PlayerStepsTowardMouseAndSnaps()
    {
        // The image sits 16 left of and above the player, so the player starts at 256. Toward the
        // mouse at 300, it steps 20 to 276 (image 260), then to 296 (image 280), and then, being 4
        // away, snaps to 300 (image 284).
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
        // The score is read from textBlock1 and must reappear in ScoreText padded to five digits,
        // so 120 shows as 00120.
        var score = int.Parse(Regex.Match(Do("wait 0.5"), "textBlock1 \"スコア　([1-9][0-9]*)点\"").Groups[1].Value);
        page = Do("wait 3.6");
        Assert.Contains("  Score", page);
        Assert.Contains("ScoreText (260,100) \"" + score.ToString("00000") + "\"", page);
    }

    [Fact]
    public void ScoreRegistersWithHighScoreServer()
    {
        // Binding port 0 and releasing it gives a free port. HTTP_PROXY then sends the game's
        // request there, first with no server listening, so the error text is expected.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
        ReachScore();
        // With no name typed, button1 shows the prompt instead of sending.
        Assert.Contains("MessageText (150,310) \"お名前を入力してください.\"", Do("click button1"));
        Do("type NameText Alice", "type CommentText よろしく", "click button1");
        WaitFor("通信エラー:");
        using var server = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "HighScores.dll") + " " + port) { RedirectStandardOutput = true });
        try
        {
            // The server's first line, "listening on port", shows it is ready. As the only entry,
            // Alice ranks 1.
            server.StandardOutput.ReadLine();
            Do("click button1");
            WaitFor("gotoRegist(1, Alice)\n");
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void ScoreTitleReturnsToTitle()
    {
        ReachScore();
        Assert.StartsWith("Behind\n  Title", Do("click button2"));
    }

    /// <summary>
    /// This reads the private G of the page that Behind holds as its content.
    /// </summary>
    GlobalParts Acts() => (GlobalParts)Rules.Field(((Behind)app.RootVisual).Content, "G");

    [Fact]
    public void EnemiesComeAndFireAfterReady()
    {
        var page = Do("click label2", "wait 2.75");
        // An enemy at x 40 with radius 4 is drawn at left 36.
        Assert.Contains("Rectangle (36,", page);
        Assert.DoesNotContain("Ellipse", page);
        Assert.Contains("Ellipse (", Do("wait 0.5"));
    }

    [Fact]
    public void ActNearPlayerEndsRoundOnGameover()
    {
        Do("click label2", "wait 2.05");
        // Its point (x+r, y+r) is (256, 280), which is the player's starting position, so one
        // frame is enough for the collision.
        Acts().acts.Add(new Homing(Acts(), 248, 272, 8));
        Assert.Contains("Gameover", Do("wait 0.0167"));
    }

    [Fact]
    public void ActsLeavingTheFieldAreRemoved()
    {
        Do("click label2", "wait 2.05");
        var G = Acts();
        // At x 598 with vx 4, the first Action moves it to 602, which is past 600. It is flagged
        // and leaves both the list and the canvas in the same frame.
        var shot = new SilverlightApplication9.Bullet(G, 598, 100, 4, 0) { vx = 4 };
        G.acts.Add(shot);
        Do("wait 0.0167");
        Assert.DoesNotContain(shot, G.acts);
        Assert.DoesNotContain(shot.obj, G.root.Children);
    }

    [Fact]
    public void UnhandledErrorIsReportedAndGameGoesOn()
    {
        var failed = false;
        // Only the first frame throws. The printed Error script shows the game's
        // UnhandledException handler got the exception, and the later click still opens Ingame.
        CompositionTarget.Rendering += (s, e) => { if (!failed) { failed = true; throw new InvalidOperationException("boom"); } };
        var page = Do("wait 0.0167", "click label2");
        Assert.Contains("throw new Error(\"Unhandled Error in Silverlight Application boom", printed.ToString());
        Assert.Contains("Ingame", page);
    }
}

// The rules the game rests on.
public class Rules
{
    internal static object Field(object o, string name, object value = null)
    {
        // A null value reads without writing, so this cannot set a field to null.
        var f = o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        if (value != null) f.SetValue(o, value);
        return f.GetValue(o);
    }

    [Fact]
    public void PlayerSnapsOnlyWithinTenOnBothAxes()
    {
        var player = new Player(new Canvas());
        // From x 265, the target 283 is 18 away, so the player steps 20 to 285. The target 295 is
        // then exactly 10 away and is reached directly.
        player.update(new Point(265, 271));
        Assert.Equal(new Point(265, 271), player.position);
        player.update(new Point(283, 271));
        Assert.Equal(new Point(285, 271), player.position);
        player.update(new Point(295, 271));
        Assert.Equal(new Point(295, 271), player.position);
    }

    [Fact]
    public void BulletLeavesBelowTheScreen()
    {
        var bullet = new TamaYoke.Bullet(new Canvas(), new Point(256, 1e9), 4);
        // Even far below the field, it stays for 120 updates and is flagged only on the 121st.
        for (int i = 0; i < 120; i++) bullet.update();
        Assert.False(bullet.delete);
        bullet.update();
        Assert.True(bullet.delete);
    }

    [Fact]
    public void SpawnGapFloorsAtFourAndEasesEachMinute()
    {
        var ingame = new Ingame();
        // Fields are forced before each update. At time 240 the gap drops from 5 to 4 and stays 4
        // at 360, while time 3600 gives a gap of 15 and a bullet_speed of -1.25.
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

    static GlobalParts Parts()
    {
        var root = new Canvas();
        return new GlobalParts { root = root, player = new Player(root) };
    }

    [Fact]
    public void SequenceSwitchesSideAfterEightEnemies()
    {
        var G = Parts();
        var sequence = new SequenceGenerator(G);
        // 371 calls yield nine enemies: the first eight at x 40 and the ninth on the far side at
        // 560.
        for (int i = 0; i < 1 + 9 * 41 + 1; i++) sequence.Action();
        Assert.Equal(Enumerable.Repeat(40.0, 8).Append(560), G.acts.Cast<SilverlightApplication9.Bullet>().Select(e => e.x));
    }

    [Fact]
    public void HomingChasesThenTurnsCyanAndFliesStraight()
    {
        var G = Parts();
        var homing = new Homing(G, 590, 470, 8);
        // The act stays magenta for 120 calls and turns cyan on the 121st. After that, moving the
        // player no longer changes its velocity.
        for (int i = 0; i < 120; i++) homing.Action();
        Assert.Equal(Color.FromArgb(0xff, 0xff, 0, 0xff), ((SolidColorBrush)homing.obj.Fill).Color);
        homing.Action();
        Assert.Equal(Color.FromArgb(0xff, 0, 0xff, 0xff), ((SolidColorBrush)homing.obj.Fill).Color);
        var (vx, vy) = (homing.vx, homing.vy);
        G.player.update(new Point(600, 480));
        homing.Action();
        Assert.Equal((vx, vy), (homing.vx, homing.vy));
    }

    [Fact]
    public void EnemyShotsGoSidewaysAndCurveInTurn()
    {
        var G = Parts();
        var enemy = new Enemy(G, 100, 0, 4, 5) { direction = -1 };
        // Two shots appear within 62 calls. Both move at vx -2 for direction -1, one curving with
        // ay -0.01 and the next with 0.01.
        for (int i = 0; i < 62; i++) enemy.Action();
        var shots = G.acts.Cast<SilverlightApplication9.Bullet>().ToList();
        Assert.Equal(new[] { -0.01, 0.01 }, shots.Select(b => b.ay));
        Assert.All(shots, b => Assert.Equal(-2, b.vx));
    }
}
