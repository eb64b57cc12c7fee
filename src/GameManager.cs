/*
 * Runs the turn loop of a networked board game through one shared instance that the static
 * accessors reach. The server's Update starts the game once enough players have joined and calls
 * NewRound, which advances the turn index, resets the camera and asks that player for a dice roll.
 * MovePlayer animates the current player's piece one board spot at a time, then opens the card of
 * the spot it lands on. Ending a turn goes from client to server to all observers, and the server
 * then calls NewRound again, so turns keep cycling.
 */
using FishNet;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using Pixelplacement;
using System.Collections;
using UnityEngine;

public class GameManager : NetworkBehaviour
{
    public enum GameStatus
    {
        Waiting,
        Started,
        Ended
    }

    /// <summary>
    /// Set in Awake, and every static member dereferences it, so none of them may be called before
    /// this component has awoken.
    /// </summary>
    private static GameManager instance = null;

    public GameObject boardPlane;
    public GameObject Properties;
    public static GameObject TemplatePiece;

    [SerializeField]
    private GameObject _templatePiece;

    [SerializeField]
    private DiceManager diceManager;

    [SerializeField]
    private PropertiesManager propertiesManager;

    readonly int MIN_PLAYERS = 1;

    public readonly SyncVar<GameStatus> _gameStatus = new SyncVar<GameStatus>(GameStatus.Waiting);
    public readonly SyncList<Player> _Players = new SyncList<Player>();
    /// <summary>
    /// Index into _Players of the player whose turn it is. It is -1 until the first NewRound, so
    /// GetCurrentTurnPlayer must not run before that.
    /// </summary>
    public readonly SyncVar<int> _currentPlayerTurn = new SyncVar<int>(-1);

    public override void Awake()
    {
        base.Awake();
        instance = this;
        TemplatePiece = _templatePiece;
    }

    public static GameStatus GetGameStatus()
    {
        return instance._gameStatus.Value;
    }

    public static void SetGameStatus(GameStatus status)
    {
        instance._gameStatus.Value = status;
    }

    public static void InitializePlayer(Player player)
    {
        instance.InitializePlayerServer(player);
    }

    public Player GetCurrentTurnPlayer()
    {
        return instance._Players[instance._currentPlayerTurn.Value];
    }

    public static Player GetCurrentTurnPlayerStatic()
    {
        return instance.GetCurrentTurnPlayer();
    }

    public static int GetCurrentTurnPlayerInt()
    {
        return instance._currentPlayerTurn.Value;
    }

    /// <summary>
    /// The id is used directly as an index into _Players, which matches the index
    /// InitializePlayerServer passes to ServerInit.
    /// </summary>
    public static Player GetPlayerFromServerId(int ownerServerId)
    {
        return instance._Players[ownerServerId];
    }

    public static bool IsPlayerInitialized(Player player)
    {
        foreach (Player _player in instance._Players)
        {
            if (player.OwnerId == _player.OwnerId)
            {
                return true;
            }
        }
        return false;
    }

    #region InitializePlayer
    /// <summary>
    /// Any client may call this because ownership is not required. A repeat call for an owner
    /// already listed (matched by OwnerId) returns early, so each owner gets one entry and one
    /// piece. The new player's index is Count - 1 after the add, and the piece starts 2 units above
    /// board spot 0.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void InitializePlayerServer(Player player)
    {
        if (IsPlayerInitialized(player))
        {
            return;
        }
        _Players.Add(player);
        GameObject piece = Instantiate(TemplatePiece);
        InstanceFinder.ServerManager.Spawn(piece);
        piece.transform.position = Properties.transform.GetChild(0).position + new Vector3(0, 2, 0);
        player.piece = piece;
        player.ServerInit(player.Owner, _Players.Count - 1, piece);
    }
    #endregion

    #region MovePlayer
    public void MovePlayer(int spots)
    {
        Player player = _Players[_currentPlayerTurn.Value];
        StartCoroutine(MovePlayerSpotsEnumerator(player, spots));
    }

    /// <summary>
    /// Each step advances the spot by one, wrapping 39 to 0, and tweens the piece there over 0.3 s.
    /// On entering spots 1, 11, 21 and 31 the piece first turns toward the new spot for 0.5 s.
    /// Example: moving 3 spots from 38 visits 39 and 0, then turns and moves to 1.
    /// </summary>
    IEnumerator MovePlayerSpotsEnumerator(Player plr, int spots)
    {
        for (int i = 0; i < spots; i++)
        {
            int newSpot = plr._currentSpot.Value + 1;
            if (newSpot == 40)
            {
                newSpot = 0;
            }
            if (newSpot == 1 || (newSpot - 1) % 10 == 0)
            {
                RotatePiece(plr, newSpot, 0.5f);
                yield return new WaitForSeconds(0.5f);
            }
            plr._currentSpot.Value = newSpot;
            Vector3 pos = Properties.transform.GetChild(plr._currentSpot.Value).position;
            Tween.Position(plr.piece.transform, pos, 0.3f, 0, null, Tween.LoopType.None, null, null, true);
            yield return new WaitForSeconds(0.3f);
        }
        MovePlayerFinished(plr);
        yield break;
    }

    void RotatePiece(Player plr, int newSpot, float length)
    {
        // Setting the target to the piece's own height keeps the rotation about the vertical axis,
        // and RotateTowards caps the turn at 90 degrees.
        Vector3 target = Properties.transform.GetChild(newSpot).transform.position;
        target.y = plr.piece.transform.position.y;
        Quaternion targetDirection = Quaternion.LookRotation(-(plr.piece.transform.position - target));
        targetDirection = Quaternion.RotateTowards(plr.piece.transform.rotation, targetDirection, 90);
        Tween.Rotation(plr.piece.transform, targetDirection, length, 0, null, Tween.LoopType.None, null, null, true);
    }

    void MovePlayerFinished(Player plr)
    {
        PropertiesManager.CProperty property = propertiesManager.GetCPropertyFromSpot(plr._currentSpot.Value);
        StartCoroutine(MovePlayerFinishedEnumerator(property));
    }

    IEnumerator MovePlayerFinishedEnumerator(PropertiesManager.CProperty property)
    {
        yield return new WaitForSeconds(0.5f);
        PropertyManagementUI.OpenPropertyCardPanel(property);
    }

    #endregion

    #region RollDice

    public static void RollDice(Player plr, float forceMultiplier)
    {
        DiceManager.Roll(plr, forceMultiplier);
    }

    /// <summary>
    /// Advances the turn with wraparound. With 3 players, turn 2 becomes 3, and since 3 + 1 &gt; 3
    /// it resets to 0; the starting value -1 becomes 0.
    /// </summary>
    void NewRound()
    {
        int newRound = _currentPlayerTurn.Value + 1;
        if (newRound + 1 > _Players.Count)
        {
            newRound = 0;
        }
        _currentPlayerTurn.Value = newRound;
        Player player = _Players[_currentPlayerTurn.Value];
        Camera.main.transform.position = boardPlane.transform.position + new Vector3(0, 20, 0);
        Camera.main.transform.LookAt(boardPlane.transform.position);
        StartCoroutine(StartTurnEnumerator(player));
    }

    /// <summary>
    /// Waits 0.2 s before starting the turn UI, then another 0.1 s before asking for the roll
    /// through the player's owning connection.
    /// </summary>
    IEnumerator StartTurnEnumerator(Player plr)
    {
        yield return new WaitForSeconds(0.2f);
        PropertyManagementUI.StartTurn(plr);
        yield return new WaitForSeconds(0.1f);
        plr.GetDiceRoll(plr.Owner);
        yield break;
    }
    #endregion

    #region EndTurn
    public static void EndTurnStatic()
    {
        Debug.Log("Ending turn!");
        instance.EndTurnServer();
    }

    [ServerRpc(RequireOwnership = false)]
    private void EndTurnServer()
    {
        EndTurnObservers();
    }

    /// <summary>
    /// Runs on every observer to lock and hide the current player's property UI. Only the server
    /// advances the round, so the turn changes once per call.
    /// </summary>
    [ObserversRpc]
    public void EndTurnObservers()
    {
        PropertyManagementUI.SetCanClickStatic(_Players[_currentPlayerTurn.Value].Owner, false);
        PropertyManagementUI.Disable();
        if (IsServerInitialized) NewRound();
    }
    #endregion

    /// <summary>
    /// Runs on the server only. Once the player count reaches MIN_PLAYERS, the status becomes
    /// Started, and the branch is skipped for as long as it stays Started.
    /// </summary>
    private void Update()
    {
        if (IsServerInitialized == false)
        {
            return;
        }

        if (GetGameStatus() != GameStatus.Started)
        {
            if (_Players.Count >= MIN_PLAYERS)
            {
                SetGameStatus(GameStatus.Started);
                NewRound();
                return;
            }
        }
    }

    public static bool PlayerOwnsPropertySet(Player plr, PropertiesManager.PropertyColor color)
    {
        return instance.propertiesManager.DoesPlayerOwnPropertySet(plr, color);
    }
}
