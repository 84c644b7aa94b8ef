/*
 * Runs the example board through the engine's frame loop and checks the opening screen, a throw
 * that wraps past the last cell, a die's flight, cell events and capital, the endings, restart,
 * the rates link and camera switching. Each test loads scene 0 afresh through Load. It then either
 * presses Space and runs frames until no coroutine is left, or calls GameManager methods directly
 * against a market list made for that test. Loading clears every object of the previous test, so
 * no state passes from one test to the next except the registered builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's objects are static, so every test stays in this one class and none runs beside another.
public class GameTests
{
    /// <summary>
    /// The static constructor runs once, so the board builder is registered exactly once and stays
    /// at index 0.
    /// </summary>
    static GameTests() => SceneManager.buildScenes.Add(Board.Build);

    // Loads the example's board scene and runs its first frame, as the program does.
    static PlayerMovement Load()
    {
        // LoadScene empties the object list before building, so objects left over from an earlier
        // test are gone.
        SceneManager.LoadScene(0);
        Engine.Frame();
        return UnityEngine.Object.FindObjectOfType<PlayerMovement>();
    }

    // Runs frames until no coroutine is left, failing when a throw runs on far past its 6 s.
    static void RunToEnd(Action eachFrame = null)
    {
        // At 1/60 s per frame, 600 frames is 10 s of game time, which is the cap on a throw.
        // eachFrame runs after every frame so it can see states that hold only mid-throw.
        for (int frame = 0; Engine.Busy && frame < 600; frame++)
        {
            Engine.Frame();
            eachFrame?.Invoke();
        }
        // Fails if coroutines are still running when the cap is reached.
        Assert.False(Engine.Busy);
    }

    static void AssertCameras(bool overview)
    {
        // The two cameras must always be in opposite states.
        Assert.Equal(overview, CameraManager.Instance.overviewCamera.gameObject.activeSelf);
        Assert.Equal(!overview, CameraManager.Instance.followCamera.gameObject.activeSelf);
    }

    static void AssertOpening()
    {
        GameManager game = GameManager.Instance;
        Assert.Equal("Активы: 10000$", game.stock_value.text);
        Assert.Equal("Бросьте кубики (Пробел)", game.dice_result.text);
        Assert.Equal("", game.fin_result.text);
        Assert.False(game.restartButton.gameObject.activeSelf);
        AssertCameras(overview: true);
    }

    [Fact]
    public void StartShowsTheOpeningBoard()
    {
        Load();
        AssertOpening();
    }

    [Fact]
    public void ThrowWalksTheDiceSumAndWrapsPastTheLastCell()
    {
        PlayerMovement player = Load();
        // From cell 35 a sum s from 2 to 12 wraps to cell s - 1. For example, 7 gives 35 + 7 = 42,
        // and 42 mod 36 = 6.
        player.currentCellIndex = 35;
        player.transform.position = player.waypoints[35].position;
        Engine.Frame(KeyCode.Space);
        // One second into the throw, both dice must be showing.
        for (int i = 0; i < 60; i++) Engine.Frame();
        Assert.True(player.dice1Visual.gameObject.activeSelf && player.dice2Visual.gameObject.activeSelf);
        // Space while the throw runs starts nothing.
        Engine.Frame(KeyCode.Space);
        bool followed = false;
        // Records whether the follow camera was active on any frame of the throw.
        RunToEnd(() => followed |= CameraManager.Instance.followCamera.gameObject.activeSelf);

        // The groups are the two dice and their sum, which is checked against them next.
        Match roll = Regex.Match(GameManager.Instance.dice_result.text, @"^Выпало: ([1-6]) \+ ([1-6]) = (\d+)$");
        Assert.True(roll.Success);
        int steps = int.Parse(roll.Groups[3].Value);
        Assert.Equal(int.Parse(roll.Groups[1].Value) + int.Parse(roll.Groups[2].Value), steps);
        Assert.Equal(steps - 1, player.currentCellIndex);
        Assert.Equal(player.waypoints[steps - 1].position, player.transform.position);
        Assert.True(followed);
        // The dice came down at cells 0 and 1 and hid again.
        Assert.True(Vector3.Distance(player.waypoints[0].position, player.dice1Visual.transform.position) < 0.1f);
        Assert.True(Vector3.Distance(player.waypoints[1].position, player.dice2Visual.transform.position) < 0.1f);
        Assert.False(player.dice1Visual.gameObject.activeSelf || player.dice2Visual.gameObject.activeSelf);
        AssertCameras(overview: true);
    }

    [Fact]
    public void DieFliesASpinningArcAndHidesAtTheEnd()
    {
        DiceVisualFlight die = Load().dice1Visual;
        Vector3 start = new Vector3(0f, 1f, 0f), end = new Vector3(6f, 1f, 0f);
        Quaternion rotation = die.transform.rotation;
        die.Launch(start, end);
        Assert.True(die.gameObject.activeSelf);
        Assert.True(Vector3.Distance(start, die.transform.position) < 0.2f);

        // Half of the 1.2 s flight.
        for (int i = 0; i < 35; i++) Engine.Frame();
        Assert.Equal(3f, die.transform.position.x, 2);
        Assert.Equal(1f + die.arcHeight, die.transform.position.y, 2);
        Assert.NotEqual(rotation, die.transform.rotation);

        RunToEnd();
        Assert.False(die.gameObject.activeSelf);
        Assert.True(Vector3.Distance(end, die.transform.position) < 0.1f);
    }

    [Fact]
    public void CellEventsChangeTheCapital()
    {
        PlayerMovement player = Load();
        GameManager game = GameManager.Instance;
        // Every cell from 1 to 36 adds 500, so wherever the throw lands the capital goes from
        // 10000 to 10500.
        game.marketDatabase = Enumerable.Range(1, 36).Select(n => Board.Cell(n, "Дивиденды", MarketAction.Profit, 500f)).ToList();
        Engine.Frame(KeyCode.Space);
        RunToEnd();
        Assert.Equal("Дивиденды: + 500$", game.fin_result.text);
        Assert.Equal("Активы: 10500$", game.stock_value.text);

        // A loss of 20000 from 10500 leaves -9500, which is shown in red.
        game.marketDatabase = new List<CubeEventData> { Board.Cell(1, "Обвал", MarketAction.Loss, 20000f) };
        game.HandleEventForCube(1, player);
        Assert.Equal("Обвал: - 20000$", game.fin_result.text);
        Assert.Equal("Активы: -9500$", game.stock_value.text);
        Assert.Equal(Color.red, game.stock_value.color);

        // A cell with no entry changes nothing.
        game.HandleEventForCube(2, player);
        // The capital stays at -9500 and the last message stays, so cell 2 had no effect.
        Assert.Equal(-9500f, player.stockValue);
        Assert.Equal("Обвал: - 20000$", game.fin_result.text);
    }

    [Fact]
    public void GameEndsOnTripleBankruptcyOrTheFinish()
    {
        CubeEventData finish = Board.Cell(36, "Финиш", MarketAction.GameOver, 0f);
        // The four cases are: 29000 + 1000 reaches exactly 30000, three times the start, and wins;
        // -19000 - 1000 reaches -20000 and is bankruptcy; the finish with 10001 wins; and the
        // finish with exactly 10000 fails.
        AssertEnd(29000f, Board.Cell(1, "Рост", MarketAction.Profit, 1000f), "Успех! Вы утроили капитал: 30000$. Рынок завоеван!", Color.green);
        AssertEnd(-19000f, Board.Cell(1, "Обвал", MarketAction.Loss, 1000f), "Банкротство! Ваш долг: -20000$. Вы отстранены от торгов.", Color.red);
        AssertEnd(10001f, finish, "Успех! Вы заработали 10001$. Рынок покорен!", Color.green);
        AssertEnd(10000f, finish, "Провал! Итоговый капитал 10000$. Вы обанкротились.", Color.red);
    }

    static void AssertEnd(float capital, CubeEventData cell, string result, Color color)
    {
        // Loads a fresh board for each case, so one ending doesn't carry into the next.
        PlayerMovement player = Load();
        GameManager game = GameManager.Instance;
        game.marketDatabase = new List<CubeEventData> { cell };
        player.stockValue = capital;
        game.HandleEventForCube(cell.cubeNumber, player);
        Assert.Equal(result, game.fin_result.text);
        Assert.Equal(color, game.fin_result.color);
        Assert.True(game.restartButton.gameObject.activeSelf);
        // The player no longer takes Space.
        Engine.Frame(KeyCode.Space);
        // After an ending, Space starts no coroutine.
        Assert.False(Engine.Busy);
    }

    [Fact]
    public void RestartLoadsAFreshBoard()
    {
        PlayerMovement player = Load();
        // The changed cell, the changed capital, the event call and the follow camera give the
        // restart state to undo.
        player.currentCellIndex = 20;
        player.stockValue = 40000f;
        GameManager.Instance.HandleEventForCube(99, player);
        CameraManager.Instance.SwitchToFollow();
        GameManager.Instance.RestartGame();
        Engine.Frame();

        AssertOpening();
        // The restart built new objects, so the old reference points to the dropped player and is
        // fetched again.
        player = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
        Assert.Equal(0, player.currentCellIndex);
        Assert.Equal(10000f, player.stockValue);
        Assert.True(player.enabled);
    }

    [Fact]
    public void RatesButtonOpensTheRatesSite()
    {
        Load();
        // The engine's OpenURL writes to the console, so output is captured there. The console is
        // restored before the assert so that a failing assert doesn't leave later output captured.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        GameManager.Instance.OpenCryptoSite();
        Console.SetOut(console);
        Assert.Equal("OpenURL: https://free-rates.ru", output.ToString().Trim());
    }

    [Fact]
    public void CamerasSwitchOnlyWhenBothAreAssigned()
    {
        Load();
        CameraManager cameras = CameraManager.Instance;
        cameras.SwitchToFollow();
        AssertCameras(overview: false);
        cameras.SwitchToOverview();
        AssertCameras(overview: true);

        Camera follow = cameras.followCamera;
        // With no follow camera, SwitchToFollow changes nothing: the overview stays on and the old
        // follow camera stays off.
        cameras.followCamera = null;
        cameras.SwitchToFollow();
        Assert.True(cameras.overviewCamera.gameObject.activeSelf);
        Assert.False(follow.gameObject.activeSelf);
    }
}
