/*
 * Holds the board's event table and the on-screen texts, applies the event of the cube the player
 * lands on to that player's stockValue, and decides whether the game ends. PlayerMovement calls
 * HandleEventForCube after each walk. That call either ends the game through the finish-cube path,
 * or refreshes the balance text and then checks the capital limits. Ending the game disables the
 * player component and shows the restart button, which reloads the scene to reset all state.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public struct CubeEventData
{
    public int cubeNumber;
    public string eventName;
    public MarketAction action;
    public float amount;
}

public enum MarketAction
{
    None = 0,
    Profit = 1,
    Loss = 2,
    GameOver = 3,
}

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("Таблица событий биржи (36 кубиков)")]
    public List<CubeEventData> marketDatabase = new List<CubeEventData>();

    [Header("UI Элементы")]
    public TMP_Text stock_value;
    public TMP_Text dice_result;
    public TMP_Text fin_result;
    public Button restartButton;

    void Awake()
    {
        Instance = this;
        Screen.SetResolution(1000, 680, false);
    }

    void Start()
    {
        // Shows the same 10000 that PlayerMovement.stockValue starts with; it is a separate
        // literal, so the two must change together.
        UpdateBalanceUI(10000f);
        UpdateDiceUI(0, 0);

        // ПРЯЧЕМ КНОПКУ РЕСТАРТА ПРИ СТАРТЕ ИГРЫ
        if (restartButton != null) restartButton.gameObject.SetActive(false);
        if (fin_result != null) fin_result.text = "";
    }

    // ОТКРЫВАЕМ КНОПКУ РЕСТАРТА КОГДА ФИНИШИРУЕТСЯ ИГРА
    void ShowEndGameUI()
    {
        if (restartButton != null)
        {
            restartButton.gameObject.SetActive(true);
        }
    }

    public void RestartGame()
    {
        // Reloading the active scene recreates every component, which resets the balance and the
        // board position.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void UpdateBalanceUI(float currentBalance)
    {
        if (stock_value != null)
        {
            stock_value.text = $"Активы: {currentBalance}$";
            // A negative balance turns the text red: -500 shows in red, while 0 stays white.
            stock_value.color = currentBalance < 0 ? Color.red : Color.white;
        }
    }

    public void UpdateDiceUI(int d1, int d2)
    {
        if (dice_result != null)
        {
            // Both zeros mean no roll yet; a real roll gives 1 to 6 per die, so it never matches
            // this case.
            dice_result.text = (d1 == 0 && d2 == 0) ? "Бросьте кубики (Пробел)" : $"Выпало: {d1} + {d2} = {d1 + d2}";
        }
    }

    public void HandleEventForCube(int cubeNumber, PlayerMovement player)
    {
        // When no row has this number, Find returns a default struct whose eventName is null, so
        // the event is skipped and only the balance refresh and limit check run.
        CubeEventData eventInfo = marketDatabase.Find(x => x.cubeNumber == cubeNumber);

        if (!string.IsNullOrEmpty(eventInfo.eventName))
        {
            // Rows with action None match no case and still reach the balance update below.
            switch (eventInfo.action)
            {
                case MarketAction.Profit:
                    player.stockValue += eventInfo.amount;
                    fin_result.text = $"{eventInfo.eventName}: + {eventInfo.amount}$";
                    break;
                case MarketAction.Loss:
                    player.stockValue -= eventInfo.amount;
                    fin_result.text = $"{eventInfo.eventName}: - {eventInfo.amount}$";
                    break;
                case MarketAction.GameOver:
                    TriggerStandardGameOver(player);
                    // Returns here so the capital-limit check cannot overwrite the finish-cube
                    // message.
                    return;
            }
        }

        UpdateBalanceUI(player.stockValue);
        CheckCapitalEndConditions(player);
    }


    bool CheckCapitalEndConditions(PlayerMovement player)
    {
        Animator playerAnim = player.GetComponent<Animator>();

        // 30000 is three times the 10000 start. For example, 29500 plus a 1000 profit gives 30500,
        // which ends in a win.
        if (player.stockValue >= 30000f)
        {
            if (fin_result != null) { fin_result.text = $"Успех! Вы утроили капитал: {player.stockValue}$. Рынок завоеван!"; fin_result.color = Color.green; }
            if (playerAnim != null) playerAnim.SetTrigger("doWin");
            // Disabling the component stops its Update, so Space no longer starts a throw.
            player.enabled = false;
            ShowEndGameUI(); // ВЫЗЫВАЕМ ПОКАЗ КНОПКИ
            return true;
        }
        else if (player.stockValue <= -20000f)
        {
            // The debt limit is inclusive: a balance of exactly -20000 already ends the game.
            if (fin_result != null) { fin_result.text = $"Банкротство! Ваш долг: {player.stockValue}$. Вы отстранены от торгов."; fin_result.color = Color.red; }
            if (playerAnim != null) playerAnim.SetTrigger("doLose");
            player.enabled = false;
            ShowEndGameUI(); // ВЫЗЫВАЕМ ПОКАЗ КНОПКИ
            return true;
        }
        return false;
    }

    void TriggerStandardGameOver(PlayerMovement player)
    {
        Debug.Log("🏁 Игра окончена! Вы встали на финишный кубик.");
        Animator playerAnim = player.GetComponent<Animator>();

        // The comparison is strict, so finishing on exactly the starting 10000 counts as a
        // failure.
        if (player.stockValue > 10000f)
        {
            if (fin_result != null) { fin_result.text = $"Успех! Вы заработали {player.stockValue}$. Рынок покорен!"; fin_result.color = Color.green; }
            if (playerAnim != null) playerAnim.SetTrigger("doWin");
        }
        else
        {
            if (fin_result != null) { fin_result.text = $"Провал! Итоговый капитал {player.stockValue}$. Вы обанкротились."; fin_result.color = Color.red; }
            if (playerAnim != null) playerAnim.SetTrigger("doLose");
        }
        player.enabled = false;
        ShowEndGameUI(); // ВЫЗЫВАЕМ ПОКАЗ КНОПКИ
    }



    public void OpenCryptoSite()
    {
        // Открывает указанный адрес в браузере по умолчанию на компьютере
        Application.OpenURL("https://free-rates.ru");
    }
}
