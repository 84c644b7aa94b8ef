// The start: does the host's part, loading the board scene built in code and running its frames.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Registers the board builder as build scene 0. It has to come before LoadScene(0), which looks
// the builder up by index in this list.
SceneManager.buildScenes.Add(Board.Build);
SceneManager.LoadScene(0);
// This first frame runs Start on the new scene's scripts before any key is read.
Engine.Frame();
Console.WriteLine("Keys: Enter throws the dice, r restarts after the end, c opens the rates site, q quits.");
// Reads lines until input ends or a line is q. An empty line, which is Enter alone, counts as a
// throw.
for (string line; (line = Console.ReadLine()) != null && line != "q";)
{
    // Fetched again on every line because a restart builds new objects in place of the old ones.
    GameManager game = GameManager.Instance;
    if (line == "")
    {
        // Space, then the frames until the throw is over.
        Engine.Frame(KeyCode.Space);
        while (Engine.Busy) Engine.Frame();
    }
    else if (line == "r" && game.restartButton.gameObject.activeSelf)
    {
        // Reached only while the restart button shows, that is, after an ending. The frame after
        // the reload lets the rebuilt scripts run Start.
        game.RestartGame();
        Engine.Frame();
    }
    else if (line == "c") game.OpenCryptoSite();
}

// The board scene, as its scene file would hold it.
public static class Board
{
    public static void Build()
    {
        GameManager game = new GameObject().AddComponent<GameManager>();
        game.stock_value = new GameObject().AddComponent<TMP_Text>();
        game.dice_result = new GameObject().AddComponent<TMP_Text>();
        game.fin_result = new GameObject().AddComponent<TMP_Text>();
        game.restartButton = new GameObject().AddComponent<Button>();
        // Cell numbers that are missing from this list carry no event. Cell 36 is the finish.
        game.marketDatabase = new List<CubeEventData>
        {
            Cell(3, "Дивиденды банка", MarketAction.Profit, 3000),
            Cell(6, "Обвал нефти", MarketAction.Loss, 5000),
            Cell(9, "IPO стартапа", MarketAction.Profit, 8000),
            Cell(13, "Штраф регулятора", MarketAction.Loss, 4000),
            Cell(18, "Рост золота", MarketAction.Profit, 5000),
            Cell(22, "Дефолт эмитента", MarketAction.Loss, 9000),
            Cell(27, "Слияние компаний", MarketAction.Profit, 6000),
            Cell(31, "Паника на бирже", MarketAction.Loss, 7000),
            Cell(36, "Финиш", MarketAction.GameOver, 0),
        };

        CameraManager cameras = new GameObject().AddComponent<CameraManager>();
        cameras.overviewCamera = new GameObject().AddComponent<Camera>();
        cameras.followCamera = new GameObject().AddComponent<Camera>();

        GameObject player = new GameObject();
        player.AddComponent<Animator>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.moveSpeed = 25f;
        movement.rotationSpeed = 10f;
        // 36 cells on a ring of radius 10, the player on the first.
        movement.waypoints = new Transform[36];
        // Cell i sits at an angle of i times 10 degrees. For example, i = 9 gives about (0, 0, 10)
        // and i = 18 gives (-10, 0, 0). With 36 cells the ring closes, so cell 35 lies next to
        // cell 0.
        for (int i = 0; i < 36; i++)
        {
            movement.waypoints[i] = new GameObject().transform;
            movement.waypoints[i].position = new Vector3(10f * MathF.Cos(i * MathF.PI / 18f), 0f, 10f * MathF.Sin(i * MathF.PI / 18f));
        }
        // The player starts on cell 0.
        player.transform.position = movement.waypoints[0].position;
        movement.dice1Visual = HiddenDie();
        movement.dice2Visual = HiddenDie();
    }

    /// <summary>
    /// Shared with the tests, which build their own market lists with it.
    /// </summary>
    public static CubeEventData Cell(int cubeNumber, string eventName, MarketAction action, float amount) =>
        new CubeEventData { cubeNumber = cubeNumber, eventName = eventName, action = action, amount = amount };

    /// <summary>
    /// Each die starts inactive, so it stays hidden and its Start and Update don't run until a
    /// throw activates it.
    /// </summary>
    static DiceVisualFlight HiddenDie()
    {
        DiceVisualFlight die = new GameObject().AddComponent<DiceVisualFlight>();
        die.gameObject.SetActive(false);
        return die;
    }
}
