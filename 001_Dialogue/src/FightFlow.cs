/*
 * Listens for game signals while enabled and drives the start and end of a fight. A signal for the
 * choose-opponent state starts combat. A signal for the end-fight state waits half a second and
 * then opens an end screen through GUIController. The end screen depends on the game mode: the
 * single-player screen shows the winner and player1's hit statistics, and the two-player screen
 * shows the current profile's win and loss counts. Both screens share DrawButtons, which closes
 * the screen and then either restarts or exits combat.
 */
using UnityEngine;
using System.Collections;

public class FightFlow : MonoBehaviour
{
    /// <summary>
    /// State names that become signals once prefixed with "s_"; Signal acts only on
    /// chooseOpponentState and endFightState.
    /// </summary>
    public static string chooseOpponentState = "ChooseOpponent";
    public static string fightIntroState = "FightIntro";
    public static string startFightState = "StartFight";
    public static string fightWonState = "FightWon";
    public static string fightLostState = "FightLost";
    public static string endFightState = "EndFight";

    void OnEnable()
    {
        // Subscribes when the component is enabled and unsubscribes in OnDisable, so Signal only
        // runs while this component is active.
        GameController.get.signalEvent += Signal;
    }

    void OnDisable()
    {
        // The exist check means the get call is skipped when no GameController instance is
        // available to unsubscribe from.
        if (GameController.exist)
        {
            GameController.get.signalEvent -= Signal;
        }
    }

    void Signal(string signal)
    {
        if (SignalMatchesState(signal, chooseOpponentState))
        {
            FightController.get.StartCombat();
        }
        else if (SignalMatchesState(signal, endFightState))
        {
            // The end screen is not shown at once; the coroutine first waits 0.5 seconds of game
            // time.
            StartCoroutine(ShowEndScreenDelayed(0.5f));
        }
    }

    bool SignalMatchesState(string signal, string state)
    {
        // Substring only runs after StartsWith succeeds, so it cannot go out of range. For
        // example, "s_EndFight" loses its prefix, and "endfight" equals "endfight", so it matches;
        // "EndFight" without the prefix never matches.
        return signal.StartsWith("s_") && signal.Substring("s_".Length).ToLower() == state.ToLower();
    }

    void SendStateSignal(string state)
    {
        // Builds the same "s_" prefixed form that SignalMatchesState accepts.
        GameController.get.SendSignal("s_" + state);
    }

    IEnumerator ShowEndScreenDelayed(float delay)
    {
        float startTime = Time.time;
        // Polls Time.time each frame instead of sleeping; "yield return 0" resumes on the next
        // frame.
        while (Time.time < startTime + delay)
        {
            yield return 0;
        }

        // Two-player fights get the symmetric screen; every other mode gets the single-player
        // screen with statistics.
        if (InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT)
        {
            GUIController.get.ShowBlock(EndScreenTwoPlayers, true);
        }
        else
        {
            GUIController.get.ShowBlock(EndScreen, true);
        }
    }

    /// <summary>
    /// Exposes the two-player end screen on the component's context menu in the Unity editor, so it
    /// can be opened by hand.
    /// </summary>
    [ContextMenu("asd")]
    void ShowTwoPlayerEndScreen()
    {
        GUIController.get.ShowBlock(EndScreenTwoPlayers, true);
    }

    void EndScreen(GUIController.GUIBlock me)
    {
        // The 400x400 window is centred by subtracting half its size. For example, a screen width
        // of 1280 gives x = 640 - 200 = 440.
        Rect rect = new Rect(CameraController.get.screenWidth / 2f - 200, CameraController.get.screenHeight / 2f - 200, 400, 400);
        GUILayout.BeginArea(rect, GUI.skin.window);
        GUIUtilities.BeginCenter();

        Glatorian p1 = FightController.get.player1;
        Glatorian p2 = FightController.get.player2;
        // The winner is shown as the localized "You" when it is player1, otherwise as player2's
        // name.
        string winnerName = FightController.get.winner == p1 ? Local.STR["You"] : p2.name;
        string msg = winnerName + " " + Local.STR["won"] + "!";


        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(msg);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(10);

        GUILayout.Label(Local.STR["Statistics"] + ":");
        // Only player1's statistics are listed.
        DrawFightStats(p1);

        GUILayout.Space(20);
        GUILayout.FlexibleSpace();

        // Try Again is offered only when player1 did not win.
        DrawButtons(me, FightController.get.winner != p1);

        GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    void EndScreenTwoPlayers(GUIController.GUIBlock me)
    {
        // A shorter 400x250 window, so its vertical offset is 125, half the height.
        Rect rect = new Rect(CameraController.get.screenWidth / 2f - 200, CameraController.get.screenHeight / 2f - 125, 400, 250);
        GUILayout.BeginArea(rect, GUI.skin.window);
        GUIUtilities.BeginCenter();

        Glatorian p1 = FightController.get.player1;
        Glatorian p2 = FightController.get.player2;

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(FightController.get.winner.name + " " + Local.STR["won"] + "!");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(10);

        // Player1's row shows the profile's two-player wins and player2's row shows its two-player
        // losses.
        StatLabel2(p1.name, PlayerProfileController.get.currentProfile.twoPlayerGamesWon);
        StatLabel2(p2.name, PlayerProfileController.get.currentProfile.twoPlayerGamesLost);

        GUILayout.Space(10);
        GUILayout.FlexibleSpace();

        // Try Again is always offered after a two-player fight.
        DrawButtons(me, true);

        GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    void DrawFightStats(Glatorian g)
    {
        FightStats stats = g.fightStats;
        StatLabel(Local.STR["LightHits"], stats.lightHits, stats.lightAttacks);
        StatLabel(Local.STR["HeavyHits"], stats.heavyHits, stats.heavyAttacks);
        StatLabel(Local.STR["ThornaxHits"], stats.thornaxHits, stats.thornaxAttacks);
        // The kick row appears only for fighters whose info allows kicking.
        if (g.info.canKick)
        {
            StatLabel(Local.STR["KickHits"], stats.kickHits, stats.kickAttacks);
        }
        StatLabel3(Local.STR["AttacksParried"], stats.parries);
        StatLabel3(Local.STR["AttacksDodged"], stats.dodges);
    }

    void StatLabel(string label, int successful, int total)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        GUILayout.FlexibleSpace();
        // Gives the hit rate as a percentage, and 100% when there were no attempts. For example, 2
        // of 3 gives 66.67, displayed as 67%; 0 of 0 displays as 100%.
        float percent = total != 0 ? 100.0f * successful / total : 100.0f;
        GUILayout.Label(successful + " / " + total + " = " + Mathf.Round(percent) + "%");
        GUILayout.EndHorizontal();
    }

    void StatLabel2(string label, int value)
    {
        GUILayout.BeginHorizontal();
        // The 70-pixel padding on both sides narrows the two rows inside the two-player window.
        GUILayout.Space(70);
        GUILayout.Label(label);
        GUILayout.FlexibleSpace();
        GUILayout.Label(value.ToString());
        GUILayout.Space(70);
        GUILayout.EndHorizontal();
    }

    void StatLabel3(string label, int value)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        GUILayout.FlexibleSpace();
        GUILayout.Label(value.ToString());
        GUILayout.EndHorizontal();
    }

    void DrawButtons(GUIController.GUIBlock caller, bool showTryAgain)
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (showTryAgain)
        {
            // Retry order: send "s_HideAll", close this GUI block, then start combat again.
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Challenge"), Local.STR["TryAgain"]), Styles.get.iconButton))
            {
                GameController.get.SendSignal("s_HideAll");
                GUIController.get.CloseBlock(caller);
                FightController.get.StartCombat();
            }
            GUILayout.Space(20);
        }
        // Exit closes this block before calling ExitCombat.
        if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Exit"]), Styles.get.iconButton))
        {
            GUIController.get.CloseBlock(caller);
            FightController.get.ExitCombat();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }
}
